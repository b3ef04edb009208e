-- The ThreeMain dealer's stock tables (its SQL Server database, here a SQLite copy).
create table b_part(PartInno varchar(20) primary key, PartNo varchar(40), NameC varchar(100), Stype varchar(100), Factory varchar(100), Unit varchar(10), Brand varchar(50));
create table b_depot(depotNo varchar(10) primary key, corpId int);
create table P_STOCK(PARTINNO varchar(20), depot varchar(10), VQty int, OPrp1 float, FDate varchar(20));
insert into b_part values('TM001', '04465-33450', '前刹车片', '凯美瑞', '丰田原厂', '套', '丰田');
insert into b_part values('TM002', '90915-YZZD2', '机油格', '卡罗拉', '丰田原厂', '个', '丰田');
insert into b_depot values('A', 1);
insert into P_STOCK values('TM001', 'A', 5, 260, '2026-01-02');
insert into P_STOCK values('TM001', 'A', 2, 280, '2026-01-04');
insert into P_STOCK values('TM002', 'A', 20, 35, '2026-01-03');
