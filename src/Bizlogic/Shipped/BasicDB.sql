create table KaiBiaoInfo(ID integer primary key, Area text, DQInfo text, BiaoDuanType text, XMType text, KeyName text, Attribute text, AtrrPath text, keyExt text, KeyType text);
insert into KaiBiaoInfo(Area, DQInfo, BiaoDuanType, XMType, KeyName, Attribute, AtrrPath, keyExt, KeyType) values
('株洲', '', '1', '1', '投标人名称', 'sys_TBDW', '', '', 'Tbdw'),
('株洲', '', '1', '1', '投标总价', 'Tbzj', '//TouBiaoXx', '元', 'Tbzj'),
('株洲', '', '1', '1', '工期', 'Ept_Gq', '', '', 'Gq'),
('株洲', '', '1', '1', '质量承诺', 'Ept_Zlcn', '', '', 'Zlcn'),
('株洲', '', 'ZZTYWFB(YQD)', '1', '投标总价', 'Tbzj', '//TouBiaoXx', '元', 'Tbzj'),
('株洲', '', 'ZZTYWFB(YQD)', '1', '单位名称', '', '//TouBiaoXx/DanWeiMc', '', 'Tbdw');
create table Setting(Name text, Value text);
insert into Setting values('Bid_CAType', 'ZZCA'), ('Bid_KeyType', 'USBKey');
