-- photoMan 本地数据库（PostgreSQL）：表结构与启动所需的初始数据
-- 载入：psql -d photoman -f db/photoMan.sql

-- 用户密码的 crypt()、gen_salt()
create extension if not exists pgcrypto;

-- 图片服务器（FTP）设置，只有一行
create table ftp_info (
    ftp_address varchar(100) not null,
    ftp_port    varchar(10)  not null,
    ftp_name    varchar(50)  not null,
    ftp_pwd     varchar(50)  not null
);

-- 门店（编码与商品服务的门店编码相同）
create table shop (
    shopid   varchar(20) primary key,
    shopname varchar(100) not null
);

-- 拍照中心（拍照室），由门店设置而来
create table photo_center (
    photocenterid   varchar(20) primary key,
    photocentername varchar(100) not null
);

-- 拍照室服务的门店
create table photo_center_store (
    photocenterid varchar(20) not null,
    shopid        varchar(20) not null,
    primary key (photocenterid, shopid)
);

-- 用户，密码存 bcrypt（pgcrypto 的 crypt）
create table users (
    usercode varchar(50) primary key,
    username varchar(50),
    userpwd  varchar(60) not null
);

-- 用户所属拍照室，一人一个
create table user_photo_center (
    usercode      varchar(50) primary key,
    photocenterid varchar(20) not null
);

-- 角色
create table role (
    rolecode serial primary key,
    rolename varchar(50) not null,
    roletype varchar(2) not null default '0'
);

-- 用户角色，每类一个
create table user_role (
    usercode varchar(50) not null,
    rolecode int not null,
    roletype varchar(2) not null default '0',
    primary key (usercode, roletype)
);

-- 菜单，编码与主窗体菜单项同名
create table menu (
    menucode     varchar(20) primary key,
    menuname     varchar(50) not null,
    isparentitem varchar(20) not null,
    menutype     varchar(2) not null default '0',
    sortno       int not null
);

-- 角色权限
create table role_rights (
    rolecode int not null,
    menucode varchar(20) not null,
    primary key (rolecode, menucode)
);

-- 拍照计划
create table photo_plan (
    photoplanid     serial primary key,
    photoplantheme  varchar(100) not null,
    shopid          varchar(20),
    shopname        varchar(100),
    photocenterid   varchar(20),
    photocentername varchar(100),
    photodate       timestamp,
    deliverydate    timestamp,
    returndate      timestamp,
    remarks         text,
    iseffective     varchar(2) not null default '1',
    watermark       varchar(100),
    createuser      varchar(50),
    createtime      varchar(30),
    updateuser      varchar(50),
    updatetime      varchar(30),
    pubpattern      varchar(2),
    goodscount      int not null default 0
);

-- 在线计划及其商品（由其他系统写入，本程序只读和标记加入人）
create table online_plan (
    on_line_id    serial primary key,
    on_line_name  varchar(100) not null,
    photocenterid varchar(20)
);

create table online_goods (
    goodsid       serial primary key,
    on_line_id    int not null,
    productsid    varchar(30) not null,
    productname   varchar(100),
    colorcode     varchar(20),
    colorcodename varchar(50),
    brandname     varchar(100),
    modelcode     varchar(50),
    joinmen       varchar(50)
);

-- 拍照商品；goodsstatus：1 未拍照，2 拍照进行中，3 已拍照已上传，4 已编辑
create table photo_goods (
    id                  serial primary key,
    photoplanid         int not null,
    productsid          varchar(30) not null,
    productname         varchar(100),
    colorcode           varchar(20),
    colorcodename       varchar(50),
    brandname           varchar(100),
    modelcode           varchar(50),
    size                varchar(20),
    storecode           varchar(20),
    storename           varchar(100),
    specialcountercode  varchar(20),
    specialcountername  varchar(100),
    level               varchar(20),
    onlinegoodsid       int,
    goodsremark         text,
    goodsstatus         varchar(2) not null default '1',
    shortdescription    text,
    longdescription     text,
    sellchannelcategory text,
    usercode            varchar(50),
    edittime            timestamp
);

-- 借货单，每个专柜一张
create table borrow (
    borrowid     varchar(30) primary key,
    photoplanid  int not null,
    storecode    varchar(20),
    specialname  varchar(100),
    speciallevel varchar(20),
    photodate    varchar(30),
    deliverytime varchar(30),
    alsotime     varchar(30),
    detialremark text,
    createuser   varchar(50),
    createtime   varchar(30)
);

-- 借货单明细；productid 为拍照商品 id
create table borrow_details (
    borrowid        varchar(30) not null,
    productid       int not null,
    borrowstatues   varchar(20),
    giveuptakephoto text,
    primary key (borrowid, productid)
);

-- 发布到 PAD 的借货清单
create table pad_borrow (
    id                 serial primary key,
    goodsid            int,
    productid          varchar(30),
    productname        varchar(100),
    mdoel              varchar(50),
    colorname          varchar(50),
    brandname          varchar(100),
    speicalcountercode varchar(20),
    speicalcountername varchar(100),
    sizeint            varchar(20),
    storecode          varchar(20),
    storename          varchar(100),
    operater           varchar(50)
);

-- 商品图片
create table pictures (
    id              serial primary key,
    productid       varchar(30) not null,
    colorcode       varchar(20),
    photocoding     varchar(50),
    photoname       varchar(200),
    phototype       varchar(20),
    picturelocation varchar(200),
    logicaladdress  varchar(300),
    uploaddate      varchar(30),
    uploadtime      varchar(30),
    uploaduser      varchar(50),
    pictureorder    int,
    pcmsid          varchar(50),
    ismaster        varchar(2),
    ismodlepic      varchar(2),
    isthumbnail     varchar(2),
    width           varchar(30),
    height          varchar(30),
    source          varchar(20)
);

-- 图片缩放尺寸
create table pic_size (
    width  int not null,
    height int not null
);

-- 尺码图
create table size_table (
    brandcode    varchar(20),
    categorycode varchar(20),
    picname      varchar(200),
    uploaduser   varchar(50),
    url          varchar(300)
);

-- 水印；ismark 为 1 的是开启的水印
create table water_mark (
    waterpicpathname  varchar(300) primary key,
    locafilename      varchar(200) not null,
    watermarkposition varchar(2),
    watermarkalpha    varchar(10),
    ismark            varchar(2) not null default '0'
);

-- ---------- 初始数据 ----------

insert into ftp_info values ('127.0.0.1', '2121', 'photo', 'photo');

insert into shop values
    ('1001', '电商旗舰店'), ('1002', '北京王府井店'), ('1003', '北京西单店'), ('1004', '天津和平店'),
    ('1005', '顺义集货仓'), ('1006', '王府井物流室'), ('1007', '王府井拍照室'), ('1008', '西单拍照室');

insert into menu (menucode, menuname, isparentitem, sortno) values
    ('P1', '拍照计划', '0', 1),
    ('P1_01', '拍照计划定制', 'P1', 2),
    ('P2', '借货管理', '0', 3),
    ('P2_01', '借货还货确认', 'P2', 4),
    ('P3', '图片管理', '0', 5),
    ('P3_01', '商品图片上传', 'P3', 6),
    ('P4', '水印管理', '0', 7),
    ('P4_01', '水印设置管理', 'P4', 8),
    ('P5', '商品管理', '0', 9),
    ('P5_01', '拍照商品查询', 'P5', 10),
    ('P5_02', '图片上传', 'P5', 11),
    ('P5_03', '拍照商品信息录入', 'P5', 12),
    ('P5_04', '商品上架', 'P5', 13),
    ('P5_05', '商品信息', 'P5', 14),
    ('P5_05_01', '拍照商品尺码图设置', 'P5_05', 15),
    ('P5_05_02', '商品尺码图上传', 'P5_05', 16),
    ('P5_05_03', '精包装上传', 'P5_05', 17),
    ('P5_05_04', '商品精包装信息', 'P5_05', 18),
    ('P5_05_05', '商品编辑查询', 'P5_05', 19),
    ('P5_05_06', '拍照状态查询', 'P5_05', 20),
    ('P6', '字典查询', '0', 21),
    ('P6_01', '门店字典查询', 'P6', 22),
    ('P6_02', '专柜字典查询', 'P6', 23),
    ('P6_03', '品牌字典查询', 'P6', 24),
    ('P6_04', '分类查询', 'P6', 25),
    ('P6_04_01', '销售渠道查询', 'P6_04', 26),
    ('P6_04_02', '展示分类查询', 'P6_04', 27),
    ('P6_04_03', '工业分类查询', 'P6_04', 28),
    ('P7', '系统管理', '0', 29),
    ('P7_01', '人员拍照室管理', 'P7', 30),
    ('P7_02', '拍照室设置', 'P7', 31),
    ('P7_03', '人员角色管理', 'P7', 32),
    ('P7_04', '角色菜单管理', 'P7', 33),
    ('P7_05', '拍照中心配置', 'P7', 34);

-- 超级管理员角色 0000000001，拥有全部菜单
insert into role (rolecode, rolename) values (1, '系统管理员');
select setval('role_rolecode_seq', 1);
insert into role_rights select 1, menucode from menu;

-- 用户 admin，初始密码 admin
insert into users values ('admin', '系统管理员', crypt('admin', gen_salt('bf')));
insert into user_role values ('admin', 1, '0');

insert into pic_size values (800, 800), (400, 400), (160, 160);

-- 拍照室 1007（王府井拍照室），admin 在其中；一个在线计划，商品与商品服务中的相同
insert into photo_center values ('1007', '王府井拍照室');
insert into user_photo_center values ('admin', '1007');
insert into online_plan (on_line_name, photocenterid) values ('王府井拍照室在线计划', '1007');
insert into online_goods (on_line_id, productsid, productname, colorcode, colorcodename, brandname, modelcode) values
    (1, '100001', '印花雪纺连衣裙', '01', '红色', 'Vero Moda', 'VM2401'),
    (1, '100002', '修身免烫衬衫', '01', '白色', '杰克琼斯 JACK&JONES', 'JJ2402'),
    (1, '100004', '真皮尖头高跟鞋', '01', '黑色', '百丽 BeLLE', 'BL2404');
