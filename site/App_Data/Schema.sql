-- Schema and seed of the member centre, run once when the database file is missing.
-- Times are local, as text 'yyyy-MM-dd HH:mm:ss'. Seed member: member / member123 (UserPwd is the MD5 of the password).

CREATE TABLE ZL_Group (GroupID INTEGER PRIMARY KEY, GroupName TEXT, CompanyGroup INTEGER DEFAULT 0, CCountPerDay INTEGER DEFAULT 0);
CREATE TABLE ZL_User (UserID INTEGER PRIMARY KEY, UserName TEXT UNIQUE, UserPwd TEXT, GroupID INTEGER, Status INTEGER DEFAULT 0,
  UserPoint REAL DEFAULT 0, Purse REAL DEFAULT 0, UserExp INTEGER DEFAULT 0);
CREATE TABLE ZL_UserExpHis (ID INTEGER PRIMARY KEY, UserID INTEGER, Operator INTEGER, detail TEXT, score INTEGER, OperatorIP TEXT, HisTime TEXT);
CREATE TABLE ZL_Node (NodeID INTEGER PRIMARY KEY, NodeName TEXT, ParentID INTEGER DEFAULT 0, OrderID INTEGER DEFAULT 0, Purview TEXT DEFAULT '',
  ContentModel TEXT DEFAULT '', NodeListType INTEGER DEFAULT 1, AddPoint INTEGER DEFAULT 0, AddMoney REAL DEFAULT 0);
-- a group's rights on a node; node 0 is the site's root
CREATE TABLE ZL_Permission (ID INTEGER PRIMARY KEY, NodeID INTEGER, GroupID INTEGER, View INTEGER DEFAULT 0, [Delete] INTEGER DEFAULT 0);
CREATE TABLE ZL_UserPromotions (pid INTEGER PRIMARY KEY, NodeID INTEGER, GroupID INTEGER, addTo INTEGER DEFAULT 1, Deleted INTEGER DEFAULT 1);
CREATE TABLE ZL_Model (ModelID INTEGER PRIMARY KEY, ModelName TEXT, ItemName TEXT, TableName TEXT, ModelType INTEGER DEFAULT 1, Islotsize INTEGER DEFAULT 0);
-- Sys = 1: a field kept in ZL_CommonModel (Title), offered only in the batch table
CREATE TABLE ZL_ModelField (FieldID INTEGER PRIMARY KEY, ModelID INTEGER, FieldName TEXT, FieldAlias TEXT, FieldType TEXT, Content TEXT DEFAULT '',
  IsNotNull INTEGER DEFAULT 0, Islotsize INTEGER DEFAULT 0, Sys INTEGER DEFAULT 0, OrderID INTEGER DEFAULT 0);
-- Status: 0 待审核, 99 已审核, -1 退档, -2 回收站
CREATE TABLE ZL_CommonModel (GeneralID INTEGER PRIMARY KEY, NodeID INTEGER, ModelID INTEGER, ItemID INTEGER, TableName TEXT, Title TEXT, Inputer TEXT,
  Status INTEGER DEFAULT 0, EliteLevel INTEGER DEFAULT 0, DefaultSkins INTEGER DEFAULT 0, InfoID TEXT, SpecialID TEXT, Template TEXT, PdfLink TEXT,
  FirstNodeID INTEGER, ParentTree TEXT, IsBid INTEGER DEFAULT 0, BidType INTEGER DEFAULT 0, BidMoney REAL DEFAULT 0, ProWeek INTEGER DEFAULT 0,
  Pronum INTEGER DEFAULT 0, TagKey TEXT, Titlecolor TEXT, Subtitle TEXT, OrederClass INTEGER DEFAULT 0, TopImg TEXT, IsCreate INTEGER DEFAULT 0,
  HtmlLink TEXT DEFAULT '', CreateTime TEXT);
CREATE TABLE ZL_C_Article (ID INTEGER PRIMARY KEY, Author TEXT, Content TEXT, Price REAL, Attach TEXT, AttachSize TEXT, Pics TEXT, Thumb TEXT);
CREATE TABLE ZL_P_Shop (ID INTEGER PRIMARY KEY, Spec TEXT);
-- Istrue: 0 待审核, 1 已审核, 5 回收站
CREATE TABLE ZL_Commodities (ID INTEGER PRIMARY KEY, ModelID INTEGER, Nodeid INTEGER, Proname TEXT, UserName TEXT, Istrue INTEGER DEFAULT 0,
  MakeHtml INTEGER DEFAULT 0, Thumbnails TEXT, AddTime TEXT);
-- bids on an item: PK 1 supports, 0 opposes; Status 10 = winner; Title is the item's title
CREATE TABLE ZL_Comment (CommentID INTEGER PRIMARY KEY, GeneralID INTEGER, UserID INTEGER, Title TEXT, Contents TEXT, PK INTEGER DEFAULT 1,
  Status INTEGER DEFAULT 0, CommentTime TEXT, Files TEXT DEFAULT '');
CREATE TABLE ZL_Bider (ID INTEGER PRIMARY KEY, GeneralID INTEGER, Type INTEGER, CID TEXT, WidID TEXT, [Check] INTEGER DEFAULT 0, UID INTEGER);
CREATE TABLE ZL_Favorite (FavoriteID INTEGER PRIMARY KEY, UserID INTEGER, InfoID INTEGER, Title TEXT, ModelID INTEGER, NodeID INTEGER, Thumb TEXT,
  FavoriteTime TEXT);
CREATE TABLE ZL_Pub (Pubid INTEGER PRIMARY KEY, PubName TEXT, PubTableName TEXT, PubNodeID INTEGER, PubOpenComment INTEGER DEFAULT 0);
CREATE TABLE ZL_Pub_Message (ID INTEGER PRIMARY KEY, Pubupid INTEGER DEFAULT 0, PubUserName TEXT, PubUserID INTEGER, PubContentid INTEGER,
  Parentid INTEGER DEFAULT 0, PubIP TEXT, Pubnum INTEGER DEFAULT 0, Pubstart INTEGER DEFAULT 0, PubTitle TEXT, PubContent TEXT, PubAddTime TEXT);
CREATE TABLE ZL_KeyWord (KeyWordID INTEGER PRIMARY KEY, KeywordText TEXT, KeywordType INTEGER, LastUseTime TEXT, Hits INTEGER, Priority INTEGER,
  QuoteTimes INTEGER, ArrGeneralID TEXT);
CREATE TABLE ZL_Log (LogID INTEGER PRIMARY KEY, Title TEXT, ScriptName TEXT, Message TEXT, Category TEXT, Priority TEXT, PostString TEXT,
  UserName TEXT, UserIP TEXT, Timestamp TEXT);
CREATE TABLE ZL_Sensitivity (ID INTEGER PRIMARY KEY, keyname TEXT, istrue INTEGER DEFAULT 1);
CREATE TABLE ZL_UserShopClass (ID INTEGER PRIMARY KEY, UserName TEXT, GroupID INTEGER, ClassName TEXT);

INSERT INTO ZL_Group VALUES (1, '普通会员', 0, 10), (2, '企业会员', 1, 10);
INSERT INTO ZL_User VALUES (1, 'member', 'A510166163833C79AA703646F59C04BB', 1, 0, 100, 100, 0);

INSERT INTO ZL_Node VALUES
 (1, '新闻中心', 0, 1, '<View>allUser</View><ViewGroup>1</ViewGroup><ViewSunGroup>1</ViewSunGroup><input>1,2</input><forum>1</forum>', '1', 1, 1, 2),
 (2, '国内新闻', 1, 1, '<View>allUser</View><ViewGroup>1</ViewGroup><ViewSunGroup>1</ViewSunGroup><input>1</input><forum>1</forum>', '1', 1, 0, 0),
 (3, '企业专区', 0, 2, '<View>moreUser</View><ViewGroup>2</ViewGroup><ViewSunGroup>2</ViewSunGroup><input>2</input><forum>2</forum>', '1', 1, 0, 0),
 (4, '商品中心', 0, 3, '<View>allUser</View><ViewGroup>1</ViewGroup><ViewSunGroup>1</ViewSunGroup><input>1</input><forum>1</forum>', '2', 2, 0, 0),
 (5, '互动留言', 0, 4, '<View>allUser</View><ViewGroup>1</ViewGroup><ViewSunGroup>1</ViewSunGroup><input>1</input><forum>1</forum>', '1', 1, 0, 0);
INSERT INTO ZL_Permission (NodeID, GroupID, View, [Delete]) VALUES (0, 1, 1, 1), (1, 1, 1, 1), (2, 1, 1, 1), (3, 1, 0, 0), (4, 1, 1, 1), (5, 1, 1, 1);

INSERT INTO ZL_Model VALUES (1, '文章模型', '文章', 'ZL_C_Article', 1, 1), (2, '商品模型', '商品', 'ZL_P_Shop', 2, 0);
INSERT INTO ZL_ModelField (ModelID, FieldName, FieldAlias, FieldType, Content, IsNotNull, Islotsize, Sys, OrderID) VALUES
 (1, 'Title', '标题', 'TextType', '', 1, 1, 1, 0),
 (1, 'Author', '作者', 'TextType', '', 1, 1, 0, 1),
 (1, 'Content', '内容', 'MultipleTextType', '', 0, 0, 0, 2),
 (1, 'Price', '价格', 'MoneyType2', 'Unit=点,Min=0,Max=10000,Default=0,Step=1,Decimal=0,Show=1,IsPay=1', 0, 1, 0, 3),
 (1, 'Attach', '附件', 'FileType', 'ShowSize=1,SizeField=AttachSize,MaxSize=1024', 0, 0, 0, 4),
 (1, 'Pics', '图片', 'MultiPicType', 'IsThumb=0,ThumbField=Thumb,MaxSize=1024', 0, 0, 0, 5),
 (2, 'Spec', '规格', 'TextType', '', 0, 0, 0, 1);

INSERT INTO ZL_Pub VALUES (1, '在线留言', 'ZL_Pub_Message', 5, 1);
INSERT INTO ZL_Sensitivity (keyname) VALUES ('赌博'), ('色情'), ('诈骗');
