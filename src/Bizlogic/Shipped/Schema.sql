create table if not exists ProjectInfo(GCBH text, UseZBTempCode text, XMType text, BiaoDuanType text, IsZGYS integer default 0, TBDW text, DQInfo text);
create table if not exists TBFileForm(FileName text, FileCatalog text, DisplayType integer, FileLX integer, FileType text, BinFile blob);
create table if not exists TBYiLanBiao(mc text, Type text, value text, AttributeBeiZhu text, dw text);
create table if not exists TechTreeList(ID integer primary key, NodeName text, FileName text, NodePage integer default 0, NodeType text, NodeDepth integer);
create table if not exists TechPDFFile(FileName text, FileType text, pdfFile blob);
