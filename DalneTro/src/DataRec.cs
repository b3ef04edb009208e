/*
 * Nested inside DataRec are plain data shapes with no behaviour: item records, envelope classes
 * that wrap them, and outgoing request classes that carry them. Most envelopes pair a status value
 * with a text and a payload. The status is code/message, error/msg or err/msg, and the payload is
 * a single record or a list of item records. The outgoing classes usually add a token beside a
 * list of the same item types the envelopes return, so rows can move between the two without
 * mapping. Nothing here validates, converts or links members. Each value is exactly what the
 * caller assigns, and unset members keep their language defaults: 0 for numbers, null for strings,
 * objects and lists.
 */
using System.Collections.Generic;

using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace DalneTro
{
    /// <summary>
    /// Outer container that only scopes the nested types. Code elsewhere names them as DataRec.X,
    /// and no DataRec instance is needed for that.
    /// </summary>
    public class DataRec
    {
        /// <summary>
        /// DataRec has no fields of its own, so this constructor has nothing to set up. An instance
        /// of DataRec carries no data; the nested classes hold all the values.
        /// </summary>
        public DataRec() { }
        /// <summary>
        /// All four members are typed object, so any value can be stored, whether number, string or
        /// something else. A reader has to check or convert the runtime type before using area_id
        /// as a number or area_name as text.
        /// </summary>
        public class Area_base
        {
            public object area_id { get; set; }
            public object area_name { get; set; }
            public object initial { get; set; }
            public object is_hot { get; set; }
        }
        /// <summary>
        /// Envelope with an int code, a string message and a list of Area_base rows. An unset code
        /// reads 0, the same as an explicit 0, so code alone cannot show whether a value was ever
        /// assigned.
        /// </summary>
        public class Area_data
        {
            public int code { get; set; }
            public string message { get; set; }
            /// <summary>
            /// data is a public field, not a property, and it starts as null. Code that walks a
            /// type's properties by reflection does not see fields, and callers that enumerate data
            /// must handle null as well as an empty list.
            /// </summary>
            public List<DataRec.Area_base> data;
        }

        /// <summary>
        /// Seven object-typed members with no checks. Whatever is assigned, including null, is kept
        /// as is, and the class does not enforce which members must be filled.
        /// </summary>
        public class login_base
        {
            public object action { get; set; }
            public object password { get; set; }
            public object source { get; set; }
            public object user { get; set; }
            public object computer { get; set; }
            public object version { get; set; }
            public object softversion { get; set; }
        }
        /// <summary>
        /// The ids are ints and the contact members are strings. If nothing is assigned, id,
        /// parent_id and member_type read 0, and username, email and mobile read null.
        /// </summary>
        public class login_session_base
        {
            public int id { get; set; }
            public string username { get; set; }
            public string email { get; set; }
            public string mobile { get; set; }
            public int parent_id { get; set; }
            public int member_type { get; set; }
        }
        /// <summary>
        /// Holds three string tokens, an object-typed last_ware_time and a nested session record.
        /// The strings default to null, so a caller reading token before it is assigned gets null,
        /// not an empty string.
        /// </summary>
        public class login_data_base
        {
            public string session_id { get; set; }
            public string token { get; set; }
            public string socket_token { get; set; }
            public object last_ware_time { get; set; }
            /// <summary>
            /// session is a field and is null until a login_session_base is assigned. A chain such
            /// as data.session.id throws if either data or session is unset.
            /// </summary>
            public DataRec.login_session_base session;
        }
        /// <summary>
        /// Adds company_id and an object-typed today beside the usual int code and string message.
        /// The payload sits one level down: a caller reaches the session id through data, then
        /// session, then id, and each hop can be null.
        /// </summary>
        public class login_down
        {
            public int code { get; set; }
            public string message { get; set; }
            public int company_id { get; set; }
            public object today { get; set; }
            /// <summary>
            /// Public field, so it is null until assigned. No constructor here creates a
            /// login_data_base.
            /// </summary>
            public DataRec.login_data_base data;
        }

        /// <summary>
        /// Minimal error pair. error is an int, so an instance whose error was never set reads 0,
        /// the same value an explicit 0 would give.
        /// </summary>
        public class error_message
        {
            public int error { get; set; }
            public string msg { get; set; }
        }

        /// <summary>
        /// count, newest_time and msgType are all object. For example, count could hold the int 5
        /// or the string "5", and arithmetic needs a conversion that handles both.
        /// </summary>
        public class message_data_base
        {
            public object count { get; set; }
            public object newest_time { get; set; }
            public object msgType { get; set; }
        }
        /// <summary>
        /// Same code/message layout as login_down, with a single message_data_base in data rather
        /// than a list.
        /// </summary>
        public class message_down
        {
            public int code { get; set; }
            public string message { get; set; }
            public DataRec.message_data_base data;
        }

        /// <summary>
        /// Pairs a string messagetype with a list of base_a_ware_supplier rows. It uses the same
        /// row type as a_ware_supplier_up and a_ware_supplier_down, so the same list can be handed
        /// between these classes.
        /// </summary>
        public class message_a_ware_supplier_down
        {
            public string messagetype { get; set; }
            public List<DataRec.base_a_ware_supplier> a_ware_suppliers;
        }
        /// <summary>
        /// Strongly typed row. The identifiers and counts are ints, the prices are doubles and the
        /// text is strings. Unlike most timestamps in this file, input_time is an int here, so code
        /// that copies it into a string-typed time member needs an explicit conversion.
        /// </summary>
        public class base_a_ware_supplier
        {
            public int id { get; set; }
            public int ware_id { get; set; }
            public string ware_code { get; set; }
            public string supplier_code { get; set; }
            public string local_id { get; set; }
            public int cate_id { get; set; }
            public string ware_name { get; set; }
            public string ware_desc { get; set; }
            public string ware_unit { get; set; }
            public string car_desc { get; set; }
            public string ware_model { get; set; }
            public int input_time { get; set; }
            public string brand { get; set; }
            public string car_name { get; set; }
            public string alias { get; set; }
            public int brand_id { get; set; }
            public int brand_cid { get; set; }
            public string origin { get; set; }
            public string quality { get; set; }
            /// <summary>
            /// quote_price and local_price1 to local_price3 are four independent doubles. Nothing
            /// here derives one from another or keeps them in any order, so each must be set on its
            /// own.
            /// </summary>
            public double quote_price { get; set; }
            public double local_price1 { get; set; }
            public double local_price2 { get; set; }
            public double local_price3 { get; set; }
            /// <summary>
            /// virtual_stock and shelf are ints and read 0 when unset. A row with virtual_stock 0
            /// therefore looks the same whether the stock was given as zero or never assigned.
            /// </summary>
            public int virtual_stock { get; set; }
            public int shelf { get; set; }
            public string common_code { get; set; }
        }

        /// <summary>
        /// Outgoing batch that carries hpsign, token and member_id beside a list of
        /// base_a_ware_supplier rows. data is a field that starts as null, so a sender must create
        /// the list before adding rows.
        /// </summary>
        public class a_ware_supplier_up
        {
            public string hpsign { get; set; }
            public string token { get; set; }
            public int member_id { get; set; }
            public List<DataRec.base_a_ware_supplier> data;
        }
        /// <summary>
        /// count is kept separately from data. Nothing keeps count equal to data.Count, so count
        /// 120 with three rows in data is a valid state. A caller paging through results should use
        /// count for the total and data for the rows actually held.
        /// </summary>
        public class a_ware_supplier_down
        {
            public int count { get; set; }
            public int error { get; set; }
            public string msg { get; set; }

            /// <summary>
            /// Null until assigned. An envelope with error set and no rows can leave data null
            /// rather than empty.
            /// </summary>
            public List<DataRec.base_a_ware_supplier> data;
        }
        /// <summary>
        /// The ids are ints, while input_time and update_time are strings, unlike the int
        /// input_time in base_a_ware_supplier. status is an int and defaults to 0.
        /// </summary>
        public class base_ware_vehicle_supplier
        {
            public int id { get; set; }
            public int ware_id { get; set; }
            public int member_id { get; set; }
            public int vbrand_id { get; set; }
            public int vseries_id { get; set; }
            public int vcar_id { get; set; }
            public string vname { get; set; }
            public string input_time { get; set; }
            public string update_time { get; set; }
            public int status { get; set; }
            public int supplier_id { get; set; }
        }

        /// <summary>
        /// Same count/error/msg/data layout as a_ware_supplier_down, carrying
        /// base_ware_vehicle_supplier rows.
        /// </summary>
        public class a_ware_vehicle_supplier_down
        {
            public int count { get; set; }
            public int error { get; set; }
            public string msg { get; set; }

            public List<DataRec.base_ware_vehicle_supplier> data;
        }

        /// <summary>
        /// start_y and end_y are plain ints with no range check. An unset pair reads 0 and 0, and
        /// nothing stops end_y from being smaller than start_y.
        /// </summary>
        public class base_new_vehicle
        {
            public int new_vehicle_id { get; set; }
            public string name { get; set; }
            public int parentid { get; set; }
            public string py { get; set; }
            public string vinid { get; set; }
            public string vinarr { get; set; }
            public int start_y { get; set; }
            public int end_y { get; set; }
            public int posid { get; set; }
            public string photo { get; set; }
            public string label { get; set; }
            /// <summary>
            /// index_show_sortNum and mall_show_sortNum are two separate ints. Sorting by one has
            /// no effect on the other.
            /// </summary>
            public int index_show_sortNum { get; set; }
            public int mall_show_sortNum { get; set; }
            public string initial { get; set; }
            public string vehicle_info { get; set; }
            public int vehicle_type { get; set; }
            public int vehicle_grade { get; set; }
        }

        /// <summary>
        /// Same four-member envelope layout as the other list envelopes, carrying base_new_vehicle
        /// rows.
        /// </summary>
        public class new_vehicle_down
        {
            public int count { get; set; }
            public int error { get; set; }
            public string msg { get; set; }

            public List<DataRec.base_new_vehicle> data;
        }

        /// <summary>
        /// The year and month members are strings, so "2010" and "2010 " are different values, and
        /// any numeric comparison needs parsing. emission and car_price are doubles, and the
        /// remaining codes are ints that default to 0.
        /// </summary>
        public class base_cars
        {
            public int car_id { get; set; }
            public int factory_id { get; set; }
            public int auto_brand_id { get; set; }
            public int auto_series_id { get; set; }
            public string brand_name { get; set; }
            public string series_name { get; set; }
            public string car_name { get; set; }
            public string start_year { get; set; }
            public string start_month { get; set; }
            public string end_year { get; set; }
            public string end_month { get; set; }
            public string years { get; set; }
            public int car_type { get; set; }
            public int body_models { get; set; }
            public int made_type { get; set; }
            public double emission { get; set; }
            public int gearboxes_type { get; set; }
            public int fuel_type { get; set; }
            public int drive_type { get; set; }
            public int status { get; set; }
            public int car_level { get; set; }
            public int sort_order { get; set; }
            public string engine_type { get; set; }
            public double car_price { get; set; }
            public string car_info { get; set; }
        }

        /// <summary>
        /// Count/error/msg envelope around a list of base_cars.
        /// </summary>
        public class cars_down
        {
            public int count { get; set; }
            public int error { get; set; }
            public string msg { get; set; }

            public List<DataRec.base_cars> data;
        }

        /// <summary>
        /// Single record that carries both a name and a car_name string, plus int ids for factory,
        /// brand and series. year is an int here, whereas base_cars keeps its years as strings.
        /// </summary>
        public class vin_cars
        {
            public int car_id { get; set; }
            public string car_name { get; set; }
            public int factory_id { get; set; }
            public string factory_name { get; set; }
            public int brand_id { get; set; }
            public string brand_name { get; set; }
            public int series_id { get; set; }
            public string name { get; set; }
            public int year { get; set; }
            public string series_name { get; set; }
        }

        /// <summary>
        /// Breaks the pattern of the other envelopes: the status member is named err, not error,
        /// and the payload member is output, a single vin_cars, not a list named data. Code that
        /// checks error or data on other envelopes must read err and output here.
        /// </summary>
        public class vinCars_down
        {
            public int err { get; set; }
            public string msg { get; set; }

            public DataRec.vin_cars output;
        }

        /// <summary>
        /// Every member is object, including the ids and the flag-like members such as has_brand
        /// and is_parent. A caller testing whether is_parent equals 1 must allow for it holding a
        /// number, a string or null.
        /// </summary>
        public class base_as_cate
        {
            public object cate_id { get; set; }
            public object cate_name { get; set; }
            public object cate_ware { get; set; }
            public object spell { get; set; }
            public object alias { get; set; }
            public object cate_url { get; set; }
            public object cheyi { get; set; }
            public object sort_order { get; set; }
            public object sort_ware { get; set; }
            public object has_brand { get; set; }
            public object has_prop { get; set; }
            public object has_vehicle { get; set; }
            public object is_parent { get; set; }
            public object parent_id { get; set; }
            public object parents { get; set; }
            public object status { get; set; }
            public object is_ware { get; set; }
            public object cate_type { get; set; }
            public object model_carscate_type { get; set; }
            public object has_car_lnk_prop { get; set; }
            public object ware_cateid { get; set; }
            public object level { get; set; }
        }
        /// <summary>
        /// List envelope for base_as_cate rows, with typed count and error beside the object-typed
        /// rows.
        /// </summary>
        public class cate_down
        {
            public int count { get; set; }
            public int error { get; set; }
            public string msg { get; set; }
            public List<DataRec.base_as_cate> data;
        }


        /// <summary>
        /// Every member is a string, including id and status. Comparing version values as strings
        /// orders them by character, so "10" sorts before "9".
        /// </summary>
        public class base_softversion
        {
            public string id { get; set; }
            public string name { get; set; }
            public string version { get; set; }
            public string url { get; set; }
            public string filename { get; set; }
            public string type { get; set; }
            public string status { get; set; }
            public string input_time { get; set; }
            public string update_time { get; set; }
        }
        /// <summary>
        /// No count member, only error, msg and the list. The number of entries is data.Count once
        /// data is non-null.
        /// </summary>
        public class softversion_down
        {
            public int error { get; set; }
            public string msg { get; set; }

            public List<DataRec.base_softversion> data;
        }
        /// <summary>
        /// Carries the same nine members as base_softversion, laid flat beside error and msg. The
        /// two classes share no base type, so turning one into the other needs member-by-member
        /// assignment.
        /// </summary>
        public class softversion_one
        {
            public int error { get; set; }
            public string msg { get; set; }


            public string id { get; set; }
            public string name { get; set; }
            public string version { get; set; }
            public string url { get; set; }
            public string filename { get; set; }
            public string type { get; set; }
            public string status { get; set; }
            public string input_time { get; set; }
            public string update_time { get; set; }
        }

        /// <summary>
        /// Mixes typed members, ints and strings, with three object-typed ones at the end. Each
        /// quote record also holds its own error and msg, so a list can carry a per-item status
        /// separate from the envelope's.
        /// </summary>
        public class base_aa_entrust_quote
        {
            public int enquiry_id { get; set; }
            public string enquiry_no { get; set; }
            public string input_time { get; set; }
            public string re_limit_time { get; set; }
            public int invoice_info { get; set; }
            public int quote_status { get; set; }
            public string back_reason { get; set; }
            public int car_id { get; set; }
            public string car_name { get; set; }
            public string vin_code { get; set; }
            public string plate_code { get; set; }
            public string shop_name { get; set; }
            public string shop_address { get; set; }
            public string shop_person { get; set; }
            public string shop_phone { get; set; }
            public int message_show { get; set; }
            public string message { get; set; }
            /// <summary>
            /// limit_time and re_limit_time are both strings and are not linked. Setting one leaves
            /// the other unchanged.
            /// </summary>
            public string limit_time { get; set; }
            public int quote_id { get; set; }
            public int is_insurance { get; set; }
            public int error { get; set; }
            public string msg { get; set; }
            public object member_id { get; set; }
            public object insuranceId { get; set; }
            public object company_name { get; set; }
        }
        /// <summary>
        /// List envelope for base_aa_entrust_quote records. As elsewhere, count is independent of
        /// data.Count.
        /// </summary>
        public class aa_entrust_quote_down
        {
            public int count { get; set; }
            public int error { get; set; }
            public string msg { get; set; }
            public List<DataRec.base_aa_entrust_quote> data;
        }

        /// <summary>
        /// Groups one quote header with its line items. Both are fields, null until assigned, so a
        /// sender must set quote and create quote_list separately.
        /// </summary>
        public class aa_quote_up_data
        {
            public DataRec.base_aa_entrust_quote quote;
            public List<DataRec.base_aa_entrust_quote_list> quote_list;
        }
        /// <summary>
        /// Outgoing wrapper: the token sits beside the data object rather than inside it. data is a
        /// field and token is a property, so code that walks only properties sees token but not
        /// data.
        /// </summary>
        public class aa_entrust_quote_up
        {
            public DataRec.aa_quote_up_data data;
            public string token { get; set; }
        }
        /// <summary>
        /// Each line repeats enquiry_id and enquiry_no from its header and adds its own list_id and
        /// enquiry_list_id. Nothing here checks that these match the header held in
        /// aa_quote_up_data.
        /// </summary>
        public class base_aa_entrust_quote_list
        {
            public int list_id { get; set; }
            public int enquiry_id { get; set; }
            public string enquiry_no { get; set; }
            public int goods_num { get; set; }
            public int goods_id { get; set; }
            public string goods_pic { get; set; }
            public string goods_name { get; set; }
            public string oe { get; set; }
            public string market_brand { get; set; }
            public int price_type { get; set; }
            /// <summary>
            /// market_price and bookm_money are doubles, while bookm_day and market_order are ints.
            /// guarantee_time and guarantee_km are strings, so free text such as a unit suffix can
            /// be stored in them.
            /// </summary>
            public double market_price { get; set; }
            public double bookm_money { get; set; }
            public int bookm_day { get; set; }
            public string guarantee_time { get; set; }
            public string guarantee_km { get; set; }
            public string information { get; set; }
            public int market_order { get; set; }
            public string remark { get; set; }
            public int enquiry_list_id { get; set; }
            public string brand_info_str { get; set; }
        }
        /// <summary>
        /// List envelope for base_aa_entrust_quote_list items.
        /// </summary>
        public class aa_entrust_quote_list_down
        {
            public int count { get; set; }
            public int error { get; set; }
            public string msg { get; set; }
            public List<DataRec.base_aa_entrust_quote_list> data;
        }
        /// <summary>
        /// Sends lines without a header: just a token and the list, with no enquiry-level members.
        /// </summary>
        public class aa_entrust_quote_list_up
        {
            public string token { get; set; }
            public List<DataRec.base_aa_entrust_quote_list> data;
        }

        /// <summary>
        /// Two-member record with an int id and a string name. The B2B_base_entrust_brand further
        /// down uses brand_id and brand_name instead, so the two cannot be interchanged.
        /// </summary>
        public class base_entrust_brand
        {
            public int id { get; set; }
            public string name { get; set; }
        }
        /// <summary>
        /// Envelope with error and msg and a list, but no count.
        /// </summary>
        public class entrust_brand_down
        {
            public int error { get; set; }
            public string msg { get; set; }
            public List<DataRec.base_entrust_brand> data;
        }

        /// <summary>
        /// Every member is object. Many statuses come in pairs such as pay_status and
        /// pay_status_str, and nothing here derives the text from the code or keeps the two in
        /// step.
        /// </summary>
        public class base_aa_entrust_orders
        {
            public object order_id { get; set; }
            public object order_no { get; set; }
            public object service_order_no { get; set; }
            public object status { get; set; }
            public object pay_status { get; set; }
            public object pay_status_str { get; set; }
            public object invoice_status { get; set; }
            public object invoice_status_str { get; set; }
            public object order_status { get; set; }
            public object order_status_str { get; set; }
            public object financial_status { get; set; }
            public object financial_status_str { get; set; }
            public object bill_status { get; set; }
            public object bill_status_str { get; set; }
            public object book_money_status { get; set; }
            public object book_money_status_str { get; set; }
            public object member_id { get; set; }
            public object to_member { get; set; }
            public object input_time { get; set; }
            public object update_time { get; set; }
            /// <summary>
            /// Amounts also come in pairs, such as fee_goods and fee_goods_s or discount and
            /// discount_s. They are separate objects that the class never reconciles.
            /// </summary>
            public object fee_goods { get; set; }
            public object fee_goods_s { get; set; }
            public object fee_ship { get; set; }
            public object fee_ship_s { get; set; }
            public object discount { get; set; }
            public object discount_s { get; set; }
            public object cheyi { get; set; }
            public object mcard { get; set; }
            public object fee_point { get; set; }
            public object get_point { get; set; }
            public object pay { get; set; }
            public object payment { get; set; }
            public object payment_str { get; set; }
            public object paydesc { get; set; }
            public object pay_time { get; set; }
            public object logistics_time { get; set; }
            public object retrieve_time { get; set; }
            public object logistics { get; set; }
            public object logistics_no { get; set; }
            public object logistics_way { get; set; }
            public object logistics_des { get; set; }
            public object user_ip { get; set; }
            public object is_invoice { get; set; }
            public object is_delay { get; set; }
            public object cancel_person { get; set; }
            public object cancel_reason { get; set; }
            public object is_complaint { get; set; }
            public object address { get; set; }
            public object rmoney { get; set; }
            public object rmoney_s { get; set; }
            public object is_return { get; set; }
            public object return_no { get; set; }
            public object book_money { get; set; }
            public object book_money_s { get; set; }
            public object remark { get; set; }
            public object vehicle_id { get; set; }
            public object osource { get; set; }
            public object sa_id { get; set; }
            public object staff { get; set; }
            public object last_staff { get; set; }
            public object dl_shop { get; set; }
            public object dl_account { get; set; }
            public object shopid { get; set; }
            public object type { get; set; }
            public object comments { get; set; }
            public object update_count { get; set; }
            public object statement_flg { get; set; }
            public object pay_part { get; set; }
            public object receipt_id { get; set; }
            public object ship_type { get; set; }
            public object pid { get; set; }
            public object confirm_flg { get; set; }
            public object custom_id { get; set; }
            public object ser_pay_status { get; set; }
            public object ser_pay_status_str { get; set; }
            public object sup_pay_status { get; set; }
            public object sup_pay_status_str { get; set; }
            public object is_cover_money { get; set; }
            public object company_name { get; set; }
            public object receive_staff { get; set; }
            public object car_id { get; set; }
            public object car_name { get; set; }
        }

        /// <summary>
        /// All members are object. Quantities such as num, r_num, send_num and in_storage_num are
        /// held independently, and nothing checks that one stays within another.
        /// </summary>
        public class base_aa_entrust_orders_list
        {
            public object list_id { get; set; }
            public object order_id { get; set; }
            public object order_no { get; set; }
            public object type_name { get; set; }
            public object quote_id { get; set; }
            public object enquiry_list_id { get; set; }
            public object quote_list_id { get; set; }
            public object num { get; set; }
            public object OE { get; set; }
            public object parts_price { get; set; }
            public object market_price { get; set; }
            public object parts_order { get; set; }
            public object market_order { get; set; }
            public object market_brand { get; set; }
            public object information { get; set; }
            public object price_type { get; set; }
            public object brand_code { get; set; }
            public object status { get; set; }
            public object status_str { get; set; }
            public object r_num { get; set; }
            public object send_num { get; set; }
            public object bookp_money { get; set; }
            public object bookm_money { get; set; }
            public object discount { get; set; }
            public object book_day { get; set; }
            public object price { get; set; }
            public object ratio { get; set; }
            public object car_id { get; set; }
            public object in_storage_num { get; set; }
            public object delivery_address_id { get; set; }
            public object brand { get; set; }
            public object package_num { get; set; }
            public object ware_id { get; set; }
            public object min_order_price { get; set; }
            public object max_order_price { get; set; }
            public object percent { get; set; }
            public object car_name { get; set; }
            public object vin_code { get; set; }
            public object plate_code { get; set; }
            public object logistics_status { get; set; }
            public object logistics_status_str { get; set; }
            public object supplier_id { get; set; }
        }
        /// <summary>
        /// All five members are strings, unlike the object-typed order record it travels with in
        /// aa_entrust_orders_down.
        /// </summary>
        public class base_aa_entrust_orders_ser_info
        {
            public string company_name { get; set; }
            public string address { get; set; }
            public string receive_staff { get; set; }
            public string staff_name { get; set; }
            public string staff_mobile { get; set; }
        }
        /// <summary>
        /// Typed comment record with string times and text and an int member_id.
        /// orderDetail_comments further down has the same names as objects plus an id.
        /// </summary>
        public class base_aa_entrust_orders_comments
        {
            public string create_time { get; set; }
            public string content { get; set; }
            public int member_id { get; set; }
            public string nickname { get; set; }
        }
        /// <summary>
        /// Despite the plural name, data is a single base_aa_entrust_orders_comments, not a list.
        /// </summary>
        public class down_aa_entrust_orders_comments
        {
            public int error { get; set; }
            public string msg { get; set; }
            public DataRec.base_aa_entrust_orders_comments data;
        }
        /// <summary>
        /// Carries four separate payload fields: one order header (info), one service record
        /// (ser_info), and lists of lines and comments. Each is null until assigned, so an envelope
        /// with error set may have none of them, and every reader must check each one for null.
        /// </summary>
        public class aa_entrust_orders_down
        {
            public int count { get; set; }
            public int error { get; set; }
            public string msg { get; set; }
            public DataRec.base_aa_entrust_orders info;
            public DataRec.base_aa_entrust_orders_ser_info ser_info;
            public List<DataRec.base_aa_entrust_orders_list> order_list;
            public List<DataRec.base_aa_entrust_orders_comments> comments;
        }

        /// <summary>
        /// Six object-typed members, used as the row type for both down_address_list and
        /// down_logisticsdata.address_list.
        /// </summary>
        public class base_address_list
        {
            public object member_address_id { get; set; }
            public object title { get; set; }
            public object district_name { get; set; }
            public object name { get; set; }
            public object tel { get; set; }
            public object mobile { get; set; }
        }
        /// <summary>
        /// Error/msg envelope around address rows.
        /// </summary>
        public class down_address_list
        {
            public int error { get; set; }
            public string msg { get; set; }
            public List<DataRec.base_address_list> data;
        }
        
        /// <summary>
        /// Eleven object-typed members. No other class in this file refers to this type by name.
        /// </summary>
        public class base_line_list
        {
            public object id { get; set; }
            public object direction { get; set; }
            public object description { get; set; }
            public object times { get; set; }
            public object gotoDoor { get; set; }
            public object vehicleType { get; set; }
            public object company { get; set; }
            public object town { get; set; }
            public object point { get; set; }
            public object linkman { get; set; }
            public object telephone { get; set; }
        }
        /// <summary>
        /// line_list is typed object, not a list type, so it can hold any value. A reader must test
        /// its runtime type before enumerating it. address_list, by contrast, is a typed list of
        /// base_address_list.
        /// </summary>
        public class down_logisticsdata
        {
            public int error { get; set; }
            public string msg { get; set; }

            public object line_list;
            public List<DataRec.base_address_list> address_list;
        }
        
        /// <summary>
        /// Log entry in which every member is object. It appears as a single log in
        /// base_logistics_detail and as a list named log in logisticsDetail_data.
        /// </summary>
        public class base_logistics_log
        {
            public object id { get; set; }
            public object order_id { get; set; }
            public object member_id { get; set; }
            public object optype { get; set; }
            public object input_time { get; set; }
            public object status { get; set; }
            public object log_desc { get; set; }
            public object other_no { get; set; }
            public object log_type { get; set; }
            public object ip { get; set; }
        }
        /// <summary>
        /// log is one base_logistics_log here. The same name, log, is a list in
        /// logisticsDetail_data, so code moving data between the two types has to pick which entry
        /// to keep or wrap the single one in a list.
        /// </summary>
        public class base_logistics_detail
        {
            public DataRec.base_logistics_log log;
            public object town { get; set; }
            public object company { get; set; }
            public object vehicleType { get; set; }
            public object linkman { get; set; }
            public object telephone { get; set; }
            public object name { get; set; }
            public object mobile { get; set; }
            public object type { get; set; }
            public object no { get; set; }
            public object time { get; set; }
            public object logistics { get; set; }
            public object logistics_person { get; set; }
            public object logistics_des { get; set; }
            public object logistics_note { get; set; }
        }
        /// <summary>
        /// Error/msg envelope around a list of base_logistics_detail.
        /// </summary>
        public class down_logistics_detail
        {
            public int error { get; set; }
            public string msg { get; set; }
            public List<DataRec.base_logistics_detail> data;
        }

        /// <summary>
        /// rate and update_time are objects. A caller that multiplies by rate must convert it
        /// first; for example, a stored string "0.13" has to be parsed before use.
        /// </summary>
        public class base_tax
        {
            public object rate { get; set; }
            public object update_time { get; set; }
        }
        /// <summary>
        /// Error/msg envelope with a single base_tax in data.
        /// </summary>
        public class down_tax
        {
            public int error { get; set; }
            public string msg { get; set; }
            public DataRec.base_tax data;
        }
        /// <summary>
        /// Bare code/message pair, both object-typed. It differs from error_message, which uses an
        /// int error and a string msg.
        /// </summary>
        public class return_message
        {
            public object code { get; set; }
            public object message { get; set; }
        }

        /// <summary>
        /// Every member is object, including the price values return_price, r_price, price and
        /// refund_price_value. Nothing here relates them.
        /// </summary>
        public class base_aa_entrust_refund_list
        {
            public object id { get; set; }
            public object refund_no { get; set; }
            public object order_id { get; set; }
            public object return_price { get; set; }
            public object r_price { get; set; }
            public object list_id { get; set; }
            public object r_num { get; set; }
            public object order_no { get; set; }
            public object order_time { get; set; }
            public object type_name { get; set; }
            public object OE { get; set; }
            public object ware_id { get; set; }
            public object price { get; set; }
            public object enquiry_list_id { get; set; }
            public object ware_unit { get; set; }
            public object refund_price_value { get; set; }
            public object next_flag { get; set; }
        }
        /// <summary>
        /// Refund header with a list of lines in the order field. total_count and total_price are
        /// separate objects, and nothing recomputes them from the order list.
        /// </summary>
        public class base_aa_entrust_refund
        {
            public List<DataRec.base_aa_entrust_refund_list> order;
            public object refund_no { get; set; }
            public object order_no { get; set; }
            public object input_time { get; set; }
            public object status { get; set; }
            public object reason { get; set; }
            public object type { get; set; }
            public object shop_name { get; set; }
            public object company_name { get; set; }
            public object total_count { get; set; }
            public object total_price { get; set; }
            public object total_refund_price { get; set; }
        }
        /// <summary>
        /// code/message envelope around one refund. data is a field and the status members are
        /// properties.
        /// </summary>
        public class aa_entrust_refund_down
        {
            public DataRec.base_aa_entrust_refund data;
            public object code { get; set; }
            public object message { get; set; }
        }
        /// <summary>
        /// Every member is object. It holds a wide set of refund, logistics and payment states, and
        /// the class does not tie them together.
        /// </summary>
        public class base_refundList_info
        {
            public object refund_id { get; set; }
            public object refund_no { get; set; }
            public object order_no { get; set; }
            public object shop_id { get; set; }
            public object reason { get; set; }
            public object refuse_reason { get; set; }
            public object refuse_time { get; set; }
            public object member_id { get; set; }
            public object company_id { get; set; }
            public object to_company { get; set; }
            public object to_member { get; set; }
            public object order_price { get; set; }
            public object refund_price { get; set; }
            public object input_time { get; set; }
            public object status { get; set; }
            public object refund_time { get; set; }
            public object confirm_refund_time { get; set; }
            public object r_reason { get; set; }
            public object is_receive { get; set; }
            public object address { get; set; }
            public object logistics { get; set; }
            public object logistics_no { get; set; }
            public object logistics_time { get; set; }
            public object logistics_des { get; set; }
            public object logistics_status { get; set; }
            public object receive_status { get; set; }
            public object logistics_person { get; set; }
            public object order_status { get; set; }
            public object osource { get; set; }
            public object admin_id { get; set; }
            public object refund_price_s { get; set; }
            public object statement_flg { get; set; }
            public object type { get; set; }
            public object add_type { get; set; }
            public object payment { get; set; }
            public object ser_pay_status { get; set; }
            public object sup_pay_status { get; set; }
            public object financial_receive_status { get; set; }
            public object problem_num { get; set; }
            public object out_status { get; set; }
            public object only_refund { get; set; }
            public object serId { get; set; }
            public object supplierId { get; set; }
            public object ser_pay_status_order { get; set; }
            public object car_name { get; set; }
            public object r_num { get; set; }
            public object supplierName { get; set; }
        }
        /// <summary>
        /// info is the list and count is a separate int. As with the other envelopes, count can
        /// differ from info.Count.
        /// </summary>
        public class base_refundList_data
        {
            public List<DataRec.base_refundList_info> info;
            public int count { get; set; }
        }
        /// <summary>
        /// code is an int here while message is an object. The next payload sits in data and then
        /// info, and each step can be null.
        /// </summary>
        public class refundList_down
        {
            public DataRec.base_refundList_data data;
            public int code { get; set; }
            public object message { get; set; }
        }

        /// <summary>
        /// One-member line record that carries only list_id.
        /// </summary>
        public class base_aa_entrust_confirmrefund_list
        {
            public object list_id { get; set; }
        }
        /// <summary>
        /// Names the lines to confirm in the order field, alongside the refund_no and logistics
        /// members. order is a field that starts as null, so a sender must create it before adding
        /// lines.
        /// </summary>
        public class base_aa_entrust_confirmrefund
        {
            public List<DataRec.base_aa_entrust_confirmrefund_list> order;
            public object refund_no { get; set; }
            public object only_refund { get; set; }
            public object receive_status { get; set; }
            public object line_id { get; set; }
            public object logistics_no { get; set; }
            public object ip { get; set; }
        }

        /// <summary>
        /// Shares most of its member names with base_aa_entrust_orders and adds company ids, staff
        /// contact, vehicle identifiers, the shou_* delivery members, status_final and quote_id.
        /// All are object-typed.
        /// </summary>
        public class orderDetail_info
        {
            public object order_id { get; set; }
            public object order_no { get; set; }
            public object service_order_no { get; set; }
            public object status { get; set; }
            public object pay_status { get; set; }
            public object pay_status_str { get; set; }
            public object invoice_status { get; set; }
            public object invoice_status_str { get; set; }
            public object order_status { get; set; }
            public object order_status_str { get; set; }
            public object financial_status { get; set; }
            public object financial_status_str { get; set; }
            public object bill_status { get; set; }
            public object bill_status_str { get; set; }
            public object book_money_status { get; set; }
            public object book_money_status_str { get; set; }
            public object member_id { get; set; }
            public object to_member { get; set; }
            public object company_id { get; set; }
            public object to_company { get; set; }
            public object input_time { get; set; }
            public object update_time { get; set; }
            public object fee_goods { get; set; }
            public object fee_goods_s { get; set; }
            public object fee_ship { get; set; }
            public object fee_ship_s { get; set; }
            public object discount { get; set; }
            public object discount_s { get; set; }
            public object cheyi { get; set; }
            public object mcard { get; set; }
            public object fee_point { get; set; }
            public object get_point { get; set; }
            public object pay { get; set; }
            public object payment { get; set; }
            public object payment_str { get; set; }
            public object paydesc { get; set; }
            public object pay_time { get; set; }
            public object logistics_time { get; set; }
            public object retrieve_time { get; set; }
            public object logistics { get; set; }
            public object logistics_no { get; set; }
            public object logistics_way { get; set; }
            public object logistics_des { get; set; }
            public object user_ip { get; set; }
            public object is_invoice { get; set; }
            public object is_delay { get; set; }
            public object cancel_person { get; set; }
            public object cancel_reason { get; set; }
            public object is_complaint { get; set; }
            public object address { get; set; }
            public object rmoney { get; set; }
            public object rmoney_s { get; set; }
            public object is_return { get; set; }
            public object return_no { get; set; }
            public object book_money { get; set; }
            public object book_money_s { get; set; }
            public object remark { get; set; }
            public object vehicle_id { get; set; }
            public object osource { get; set; }
            public object sa_id { get; set; }
            public object staff { get; set; }
            public object last_staff { get; set; }
            public object dl_shop { get; set; }
            public object dl_account { get; set; }
            public object shopid { get; set; }
            public object type { get; set; }
            public object comments { get; set; }
            public object update_count { get; set; }
            public object statement_flg { get; set; }
            public object pay_part { get; set; }
            public object receipt_id { get; set; }
            public object ship_type { get; set; }
            public object pid { get; set; }
            public object confirm_flg { get; set; }
            public object custom_id { get; set; }
            public object ser_pay_status { get; set; }
            public object ser_pay_status_str { get; set; }
            public object sup_pay_status { get; set; }
            public object sup_pay_status_str { get; set; }
            public object is_cover_money { get; set; }
            public object company_name { get; set; }
            public object receive_staff { get; set; }
            public object staff_name { get; set; }
            public object staff_mobile { get; set; }
            public object car_id { get; set; }
            public object car_name { get; set; }
            public object vin_code { get; set; }
            public object plate_code { get; set; }
            public object serName { get; set; }
            public object shopName { get; set; }
            /// <summary>
            /// shou_person, shou_mobile, shou_tel and shou_address are four separate objects, and
            /// the class does not assemble them into one address.
            /// </summary>
            public object shou_person { get; set; }
            public object shou_mobile { get; set; }
            public object shou_tel { get; set; }
            public object shou_address { get; set; }
            public object status_final { get; set; }
            public object quote_id { get; set; }
        }
        /// <summary>
        /// Every member is object. privince is spelled as it stands, so any code that matches
        /// members by name must use that exact spelling.
        /// </summary>
        public class orderDetail_supplier
        {
            public object member_company_id { get; set; }
            public object is_apply { get; set; }
            public object member_id { get; set; }
            public object templet_id { get; set; }
            public object company_name { get; set; }
            public object company_actual_name { get; set; }
            public object privince { get; set; }
            public object city { get; set; }
            public object district { get; set; }
            public object company_address { get; set; }
            public object zip { get; set; }
            public object tel { get; set; }
            public object fax { get; set; }
            public object person { get; set; }
            public object person_staff { get; set; }
            public object person_mobile { get; set; }
            public object company_info { get; set; }
            public object logo { get; set; }
            public object url { get; set; }
            public object license { get; set; }
            public object legal_person { get; set; }
            public object trc { get; set; }
            public object point { get; set; }
            public object k { get; set; }
            public object status { get; set; }
            public object xing { get; set; }
            public object is_agree { get; set; }
            public object is_deposit { get; set; }
            public object is_entrust { get; set; }
            public object is_auth { get; set; }
            public object is_freerepair { get; set; }
            public object d_recommend { get; set; }
            public object pname { get; set; }
            public object d_begin { get; set; }
            public object d_end { get; set; }
            public object qq { get; set; }
            public object cheyi_qq { get; set; }
            public object memo { get; set; }
            public object is_book { get; set; }
            public object is_cod { get; set; }
            public object weight { get; set; }
            public object is_update { get; set; }
            public object area_count { get; set; }
            public object staff_count { get; set; }
            public object year_sale { get; set; }
            public object open_year { get; set; }
            public object is_support { get; set; }
            public object month_status { get; set; }
            public object supplier_shortname { get; set; }
            public object main_service { get; set; }
            public object weixin { get; set; }
            public object dl_shop { get; set; }
        }
        /// <summary>
        /// Same names as base_aa_entrust_comments but every member is object, plus an extra id.
        /// </summary>
        public class orderDetail_comments
        {
            public object create_time { get; set; }
            public object content { get; set; }
            public object member_id { get; set; }
            public object nickname { get; set; }
            public object id { get; set; }
        }
        /// <summary>
        /// Groups one order header, one supplier record and a list of comments. All three are
        /// fields that start as null.
        /// </summary>
        public class orderDetail_data
        {
            public DataRec.orderDetail_info info;
            public DataRec.orderDetail_supplier supplier;
            public List<DataRec.orderDetail_comments> comments;
        }
        /// <summary>
        /// Reaching an order number takes three steps: data, then info, then order_no. A null at
        /// data or info must be checked before the next step.
        /// </summary>
        public class orderDetail_down
        {
            public DataRec.orderDetail_data data;
            public object code { get; set; }
            public object message { get; set; }
        }

        /// <summary>
        /// Close to base_aa_entrust_orders_list but uses logistics_status_tst, not
        /// logistics_status_str, and adds supplier_logistics_status_tst, price_s, price_r and
        /// all_num. Code written against one set of names will not find the other.
        /// </summary>
        public class base_orderDetailParts
        {
            public object list_id { get; set; }
            public object order_id { get; set; }
            public object order_no { get; set; }
            public object type_name { get; set; }
            public object quote_id { get; set; }
            public object enquiry_list_id { get; set; }
            public object quote_list_id { get; set; }
            public object num { get; set; }
            public object OE { get; set; }
            public object parts_price { get; set; }
            public object market_price { get; set; }
            public object parts_order { get; set; }
            public object market_order { get; set; }
            public object market_brand { get; set; }
            public object information { get; set; }
            public object price_type { get; set; }
            public object brand_code { get; set; }
            public object status { get; set; }
            public object status_str { get; set; }
            public object r_num { get; set; }
            public object send_num { get; set; }
            public object bookp_money { get; set; }
            public object bookm_money { get; set; }
            public object discount { get; set; }
            public object book_day { get; set; }
            public object price { get; set; }
            public object ratio { get; set; }
            public object car_id { get; set; }
            public object in_storage_num { get; set; }
            public object delivery_address_id { get; set; }
            public object brand { get; set; }
            public object package_num { get; set; }
            public object ware_id { get; set; }
            public object min_order_price { get; set; }
            public object max_order_price { get; set; }
            public object percent { get; set; }
            public object car_name { get; set; }
            public object vin_code { get; set; }
            public object plate_code { get; set; }
            public object logistics_status { get; set; }
            public object logistics_status_tst { get; set; }
            public object supplier_logistics_status_tst { get; set; }
            public object supplier_id { get; set; }
            public object price_s { get; set; }
            public object price_r { get; set; }
            public object all_num { get; set; }
        }
        /// <summary>
        /// The list names base_orderDetailParts without the DataRec. prefix. Inside DataRec that
        /// resolves to the same nested type the other classes qualify in full.
        /// </summary>
        public class orderDetailParts_down
        {
            public List<base_orderDetailParts> data;
            public object code { get; set; }
            public object message { get; set; }
        }

        /// <summary>
        /// Every member is object. It holds both quote_no and enquiry_no, plus the ids quote_id and
        /// enquiry_id, with no check that they belong together.
        /// </summary>
        public class createDelivery_data
        {
            public object quote_id { get; set; }
            public object enquiry_id { get; set; }
            public object member_id { get; set; }
            public object source_id { get; set; }
            public object limit_time { get; set; }
            public object input_time { get; set; }
            public object quote_status { get; set; }
            public object message { get; set; }
            public object book_rate { get; set; }
            public object quote_no { get; set; }
            public object enquiry_no { get; set; }
        }
        /// <summary>
        /// code/message envelope with a single createDelivery_data.
        /// </summary>
        public class createDelivery_down
        {
            public DataRec.createDelivery_data data;
            public object code { get; set; }
            public object message { get; set; }
        }

        /// <summary>
        /// Refers to resultDelivery_data, which is declared after it. C# resolves type names
        /// regardless of declaration order, so the order of these two classes does not matter.
        /// </summary>
        public class resultDelivery_down
        {
            public DataRec.resultDelivery_data data;
            public object code { get; set; }
            public object message { get; set; }
        }
        /// <summary>
        /// Carries just one object member, deliveryNo.
        /// </summary>
        public class resultDelivery_data
        {
            public object deliveryNo { get; set; }
        }

        /// <summary>
        /// log is a list here, unlike the single log in base_logistics_detail. The other members
        /// have the same names as in that class.
        /// </summary>
        public class logisticsDetail_data
        {
            public List<DataRec.base_logistics_log> log;
            public object town { get; set; }
            public object company { get; set; }
            public object vehicleType { get; set; }
            public object linkman { get; set; }
            public object telephone { get; set; }
            public object name { get; set; }
            public object mobile { get; set; }
            public object type { get; set; }
            public object no { get; set; }
            public object time { get; set; }
            public object logistics { get; set; }
            public object logistics_person { get; set; }
            public object logistics_des { get; set; }
            public object logistics_note { get; set; }
        }
        /// <summary>
        /// The payload is a list of logisticsDetail_data, so each list entry can hold its own list
        /// of log entries.
        /// </summary>
        public class logisticsDetail
        {
            public List<DataRec.logisticsDetail_data> data;
            public object code { get; set; }
            public object message { get; set; }
        }
        public class logisticsDetailModi_data
        {
        }
        /// <summary>
        /// Every member is object. freightPrice and payer are stored as given, and nothing here
        /// computes freight.
        /// </summary>
        public class freightList_data
        {
            public object id { get; set; }
            public object freightNo { get; set; }
            public object deliveryNo { get; set; }
            public object orderNo { get; set; }
            public object freightPrice { get; set; }
            public object payer { get; set; }
            public object payStatus { get; set; }
            public object payType { get; set; }
            public object advancePay { get; set; }
            public object receiver { get; set; }
            public object b2cPriceType { get; set; }
        }
        /// <summary>
        /// code/message envelope around a list of freight rows.
        /// </summary>
        public class freightList
        {
            public List<DataRec.freightList_data> data;
            public object code { get; set; }
            public object message { get; set; }
        }
        
        /// <summary>
        /// The single data member is a base_enquiry, which reaches four levels deep. A base_enquiry
        /// holds a carInfo list, each carInfo holds a ware_list, and each ware holds a
        /// quotelist_info list. Reaching one quote line therefore takes four hops, and each can be
        /// null.
        /// </summary>
        public class down_enquiry
        {
            public DataRec.base_enquiry data;
            public object code { get; set; }
            public object message { get; set; }
        }
        /// <summary>
        /// Groups a car's identifiers with ware_list. ware_list is a field that is null until
        /// assigned.
        /// </summary>
        public class base_carInfo
        {
            public List<DataRec.base_quote_ware_list> ware_list;
            public object car_id { get; set; }
            public object vin_code { get; set; }
            public object car_name { get; set; }
            public object plate_code { get; set; }
        }
        /// <summary>
        /// Five object-typed quote-level members held on base_enquiry.quote_info.
        /// </summary>
        public class base_quoteInfo
        {
            public object message { get; set; }
            public object invoice_info { get; set; }
            public object limit_time { get; set; }
            public object input_time { get; set; }
            public object book_rate { get; set; }
        }
        /// <summary>
        /// Four object members. base_shopList further down has the same four plus a name member.
        /// </summary>
        public class base_serList
        {
            public object shop_name { get; set; }
            public object district_name { get; set; }
            public object address { get; set; }
            public object mobile { get; set; }
        }
        /// <summary>
        /// code/message envelope around a list of base_serList.
        /// </summary>
        public class down_serList
        {
            public object code { get; set; }
            public object message { get; set; }
            public List<DataRec.base_serList> data;
        }
        public class down_supplierDetail
        {
            public object code { get; set; }
            public object message { get; set; }
            /// <summary>
            /// Unlike most envelopes here, data is a property, not a field.
            /// </summary>
            public DataRec.base_supplierDetail data { get; set; }
        }
        public class base_supplierDetail
        {
            /// <summary>
            /// company_name is a public field, so code that walks only properties finds no members
            /// on this type.
            /// </summary>
            public object company_name;
        }

        /// <summary>
        /// quotelist_count is an object kept next to the quotelist_info list. Nothing sets one from
        /// the other, so a count of 4 with two entries in the list is a possible state.
        /// </summary>
        public class base_quote_ware_list
        {
            public object list_id { get; set; }
            public object enquiry_id { get; set; }
            public object enquiry_no { get; set; }
            public object goods_name { get; set; }
            public object goods_id { get; set; }
            public object goods_note { get; set; }
            public object goods_pic { get; set; }
            public object goods_num { get; set; }
            public object goods_type { get; set; }
            public object remark { get; set; }
            public object cate_id { get; set; }
            public object order_list_id { get; set; }
            public object member_ids { get; set; }
            public object ware_id { get; set; }
            public object car_id { get; set; }
            public object car_name { get; set; }
            public object car_brand_id { get; set; }
            public object vin_code { get; set; }
            public object plate_code { get; set; }
            public object enquiry_type { get; set; }
            public object OE { get; set; }
            public object pic_list { get; set; }
            public object brand_info_str { get; set; }
            public object quotelist_count { get; set; }
            public List<DataRec.base_quotelist_info> quotelist_info;
        }
        /// <summary>
        /// Large enquiry record in which every scalar member is object. It repeats vehicle
        /// identifiers such as car_id and vin_code that also appear on each base_carInfo, and
        /// nothing keeps the two in agreement.
        /// </summary>
        public class base_enquiry
        {
            public object quote_id { get; set; }
            public object qstatus { get; set; }
            public object list_id { get; set; }
            public object enquiry_id { get; set; }
            public object enquiry_no { get; set; }
            public object goods_name { get; set; }
            public object goods_id { get; set; }
            public object goods_pic { get; set; }
            public object goods_num { get; set; }
            public object goods_type { get; set; }
            public object remark { get; set; }
            public object cate_id { get; set; }
            public object order_list_id { get; set; }
            public object member_ids { get; set; }
            public object ware_id { get; set; }
            public object car_id { get; set; }
            public object car_name { get; set; }
            public object car_brand_id { get; set; }
            public object vin_code { get; set; }
            public object plate_code { get; set; }
            public object brand_name { get; set; }
            public object enquiry_type { get; set; }
            public object OE { get; set; }
            public object member_id { get; set; }
            public object vehicle_id { get; set; }
            public object address_id { get; set; }
            public object type { get; set; }
            public object enquire_log_id { get; set; }
            public object vin { get; set; }
            public object model { get; set; }
            public object company_full_three { get; set; }
            public object is_change_company { get; set; }
            public object limit_time_auto { get; set; }
            public object order_no { get; set; }
            public object input_time { get; set; }
            public object re_limit_time { get; set; }
            public object pic { get; set; }
            public object message { get; set; }
            public object status { get; set; }
            public object op_status { get; set; }
            public object op_remark { get; set; }
            public object op_admin { get; set; }
            public object company_num { get; set; }
            public object send_num { get; set; }
            public object update_time { get; set; }
            public object message_show { get; set; }
            public object staff { get; set; }
            public object is_push { get; set; }
            public object shop_id { get; set; }
            public object invoice_info { get; set; }
            public object enquiry_invoice_info { get; set; }
            public object pid { get; set; }
            public object person_id { get; set; }
            public object problem_num { get; set; }
            public object order_type { get; set; }
            public object logistics_way { get; set; }
            public object insuranceId { get; set; }
            /// <summary>
            /// carInfo is a field while quote_info is a property. A reader must handle either being
            /// null.
            /// </summary>
            public List<DataRec.base_carInfo> carInfo;
            public DataRec.base_quoteInfo quote_info { get; set; }
        }

        /// <summary>
        /// Four object members, with names identical to base_brand_info. The two types are
        /// unrelated in code, so a value of one cannot be assigned to the other.
        /// </summary>
        public class base_brand_name
        {
            public object yuanchang { get; set; }
            public object pinpai { get; set; }
            public object chaiche { get; set; }
            public object qita { get; set; }
        }

        public class base_brand_info
        {
            public object yuanchang { get; set; }
            public object pinpai { get; set; }
            public object chaiche { get; set; }
            public object qita { get; set; }
        }

        /// <summary>
        /// Every member is object. list_id links nothing by itself; matching an entry to a
        /// base_quote_ware_list.list_id is left to the caller.
        /// </summary>
        public class base_quotelist_info
        {
            public object quality_desc { get; set; }
            public object market_brand { get; set; }
            public object OE { get; set; }
            public object quality { get; set; }
            public object guarantee_time { get; set; }
            public object guarantee_km { get; set; }
            public object parts_price { get; set; }
            public object price_type { get; set; }
            public object market_order { get; set; }
            public object bookm_money { get; set; }
            public object bookm_day { get; set; }
            public object information { get; set; }
            public object list_id { get; set; }
        }
        /// <summary>
        /// code/message envelope with a list of base_shopList.
        /// </summary>
        public class shop_down
        {
            public object code { get; set; }
            public object message { get; set; }
            public List<DataRec.base_shopList> data;
        }
        public class base_shopList
        {
            public object shop_name { get; set; }
            public object district_name { get; set; }
            public object address { get; set; }
            public object name { get; set; }
            public object mobile { get; set; }
        }

        /// <summary>
        /// Every member is object, whereas base_aa_entrust_quote_list uses typed members. It uses
        /// num, not goods_num, and adds quote_id, quality_desc and is_invoice, so rows cannot be
        /// copied between the two by name alone.
        /// </summary>
        public class new_base_aa_entrust_quote_list
        {
            public object enquiry_list_id { get; set; }
            public object num { get; set; }
            public object parts_price { get; set; }
            public object market_order { get; set; }
            public object bookm_day { get; set; }
            public object bookm_money { get; set; }
            public object OE { get; set; }
            public object guarantee_time { get; set; }
            public object guarantee_km { get; set; }
            public object information { get; set; }
            public object market_brand { get; set; }
            public object price_type { get; set; }
            public object quote_id { get; set; }
            public object quality_desc { get; set; }
            public object is_invoice { get; set; }
        }
        /// <summary>
        /// Flat outgoing record: token and _format sit inside it next to the quote header members,
        /// and the lines go in part_data. part_data is a field that is null until a list is
        /// assigned.
        /// </summary>
        public class new_aa_quote_up_data
        {
            public object token { get; set; }
            /// <summary>
            /// The leading underscore is part of the member name as declared.
            /// </summary>
            public object _format { get; set; }
            public object enquiry_id { get; set; }
            public object member_id { get; set; }
            public object source_id { get; set; }
            public object input_time { get; set; }
            public object limit_time { get; set; }
            public object message { get; set; }
            public object quote_status { get; set; }
            public object book_rate { get; set; }
            public object quote_id { get; set; }
            public object close_reason { get; set; }
            public object osource { get; set; }
            public List<DataRec.new_base_aa_entrust_quote_list> part_data;
        }

        /// <summary>
        /// Every member is object, including id and status.
        /// </summary>
        public class insurance
        {
            public object id { get; set; }
            public object member_id { get; set; }
            public object name { get; set; }
            public object short_name { get; set; }
            public object province { get; set; }
            public object city { get; set; }
            public object district { get; set; }
            public object area { get; set; }
            public object address { get; set; }
            public object tel { get; set; }
            public object fax { get; set; }
            public object person { get; set; }
            public object mobile { get; set; }
            public object type { get; set; }
            public object status { get; set; }
            public object ctime { get; set; }
            public object utime { get; set; }
            public object verify_order { get; set; }
            public object verify_join { get; set; }
        }
        /// <summary>
        /// Paging members total_results, has_next, page_no and page_size are objects beside the
        /// list. Nothing checks that list holds at most page_size entries or that has_next agrees
        /// with the totals.
        /// </summary>
        public class insurance_list
        {
            public object total_results { get; set; }
            public object has_next { get; set; }
            public object page_no { get; set; }
            public object page_size { get; set; }
            public List<DataRec.insurance> list;
        }
        /// <summary>
        /// Both data and the code/message pair are properties here, unlike most envelopes where the
        /// payload is a field.
        /// </summary>
        public class insurance_Down
        {
            public object code { get; set; }
            public object message { get; set; }
            public DataRec.insurance_list data { get; set; }
        }

        /// <summary>
        /// brand_id, brand_name and cate_id, all object-typed. This is a different shape from
        /// base_entrust_brand's id and name.
        /// </summary>
        public class B2B_base_entrust_brand
        {
            public object brand_id { get; set; }
            public object brand_name { get; set; }
            public object cate_id { get; set; }
        }
        /// <summary>
        /// code/message envelope with a list of B2B_base_entrust_brand.
        /// </summary>
        public class B2B_entrust_brand_down
        {
            public object code { get; set; }
            public object message { get; set; }
            public List<DataRec.B2B_base_entrust_brand> data;
        }
        /// <summary>
        /// Five object-typed members with no status, token or list. Every member is optional as far
        /// as this class goes.
        /// </summary>
        public class find_local_ware
        {
            public object vbrand_id { get; set; }
            public object vseries_id { get; set; }
            public object vcar_id { get; set; }
            public object brand { get; set; }
            public object ware_code { get; set; }
        }
        /// <summary>
        /// Every member is object; tax_rate needs conversion before it can be used in arithmetic.
        /// </summary>
        public class base_EntrustTax
        {
            public object member_id { get; set; }
            public object tax_rate { get; set; }
            public object guarantee_time { get; set; }
            public object validity_period { get; set; }
            public object create_time { get; set; }
            public object update_time { get; set; }
        }
        /// <summary>
        /// code is an int and message a string, with one base_EntrustTax in data. An unset code
        /// reads 0.
        /// </summary>
        public class down_EntrustTax
        {
            public int code { get; set; }
            public string message { get; set; }
            public DataRec.base_EntrustTax data;
        }


        /// <summary>
        /// Three object-typed members, code, memberId and enquiryNo, with no message or payload
        /// member alongside them.
        /// </summary>
        public class updateQuoteStatus
        {
            public object code { get; set; }
            public object memberId { get; set; }
            public object enquiryNo { get; set; }
        }
    }
}
