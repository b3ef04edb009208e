-- Schema of the local database MidaRen.db (copied from MidaRen.blk on first start):
-- every table and column the programs read or that TheDoData.UpdateDB would add.
create table a_ware_supplier(local_id varchar(255) not null,ware_code varchar(255),
    ware_name varchar(255),car_desc varchar(255),brand varchar(255),
    quality varchar(255),quote_price float,supplier_code varchar(255),
    ware_unit varchar(100),
    virtual_stock int,local_price1 float,local_price2 float,local_price3 float,
    upload_virtual_stock int,
    edited int,
    modtime varchar(50),uptime varchar(50),findhis int,area int,common_code varchar(255),
    primary key(local_id));
create table wellevo_sql(fieldname varchar(50) not null,fieldvalue varchar(255) not null,primary key(fieldname));
create table find_history(findcode varchar(255) not null,findtime varchar(50),primary key(findcode));
create table area(area_id int not null,area_name varchar(100),parent_id int,initial varchar(2),spell varchar(100),is_hot int,index_show int,ilevel int,zip varchar(10),lnk_id int,order_no float,primary key(area_id));
create table cya_message(id int not null,primary key(id));
