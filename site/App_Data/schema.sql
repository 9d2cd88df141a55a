-- Schema and first data of the site's database (mokisdata), in T-SQL.
-- Loaded through the SQL Server stand-in when the database is new:
--   SqlServerStandIn --init mokisdata site/App_Data/schema.sql
-- Tables and columns are the ones the site's code reads and writes.
-- The visit counter (counter/) makes its own tables and is not here.

-- Site settings: one row, id 1 (GetHtml, every front page, footers, wxservice)
CREATE TABLE basicinfo (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT '',
    keywords nvarchar(500) DEFAULT '',
    discription nvarchar(1000) DEFAULT '',
    wxWelcome nvarchar(1000) DEFAULT '',
    wxWelcomeTitle nvarchar(200) DEFAULT '',
    wxWelcomePic nvarchar(255) DEFAULT ''
)
GO

-- Site columns (menu tree): GetHtml, admin/webmenu, admin/menucode, admin/showcar, admin/left
-- type is 'about', 'product' or 'news'; content is the text of an 'about' column
CREATE TABLE webmenu (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT '',
    parent_id int DEFAULT 0,
    type nvarchar(50) DEFAULT '',
    show int DEFAULT 1,
    p_value int DEFAULT 0,
    otherpage nvarchar(100) DEFAULT '',
    otherview nvarchar(100) DEFAULT '',
    content ntext DEFAULT ''
)
GO

-- News articles: GetHtml, admin/newsadd, mobile pages, message pages, wxservice, NewsToData
-- addtime and date are text: NewsToData writes whatever strings it is given ('' included)
CREATE TABLE news (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT '',
    type int DEFAULT 0,
    parent_id int DEFAULT 0,
    images nvarchar(255) DEFAULT '',
    info nvarchar(1000) DEFAULT '',
    content ntext DEFAULT '',
    addtime nvarchar(50),
    date nvarchar(50) DEFAULT '',
    sourse nvarchar(200) DEFAULT '',
    sitetitle nvarchar(200) DEFAULT '',
    pubCount int DEFAULT 0
)
GO

-- Products: GetHtml, admin/productadd, admin/productuse, uc/left, uc/*_left
CREATE TABLE product (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT '',
    type int DEFAULT 0,
    parent_id int DEFAULT 0,
    number nvarchar(100) DEFAULT '',
    images nvarchar(255) DEFAULT '',
    info ntext DEFAULT '',
    content ntext DEFAULT '',
    front int DEFAULT 0,
    addtime datetime DEFAULT (getdate())
)
GO

-- Single articles (about us, services): mabout, mindex, top, message, wxservice
CREATE TABLE active (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT '',
    content ntext DEFAULT '',
    type int DEFAULT 0,
    OrderID int DEFAULT 0
)
GO

-- Page heading of the mobile pages: row id 10
CREATE TABLE Service (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT ''
)
GO

-- Solutions (bindsmall on the front pages)
CREATE TABLE solution (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT '',
    content ntext DEFAULT '',
    type int DEFAULT 0,
    first int DEFAULT 0
)
GO

-- Feedback: message, mmessage, admin/message
CREATE TABLE Message (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Company nvarchar(200) DEFAULT '',
    UserName nvarchar(50) DEFAULT '',
    Mobile nvarchar(50) DEFAULT '',
    Email nvarchar(100) DEFAULT '',
    MContent ntext DEFAULT '',
    AddTime datetime DEFAULT (getdate()),
    Review int DEFAULT 0,
    MReply ntext DEFAULT ''
)
GO

-- Category side lists: footer (ProductType), top and case_left (CaseType),
-- news_left (newstype), down_left (downtype)
CREATE TABLE ProductType (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT '',
    parent_id int DEFAULT 0,
    p_value int DEFAULT 0
)
GO

CREATE TABLE CaseType (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT '',
    parent_id int DEFAULT 0,
    p_value int DEFAULT 0
)
GO

CREATE TABLE newstype (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT '',
    parent_id int DEFAULT 0,
    p_value int DEFAULT 0
)
GO

CREATE TABLE downtype (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    title nvarchar(200) DEFAULT '',
    parent_id int DEFAULT 0,
    p_value int DEFAULT 0
)
GO

-- Friend links (GetHtml <flink>): username is the link text, moneys the address
CREATE TABLE send (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    username nvarchar(200) DEFAULT '',
    moneys nvarchar(500) DEFAULT ''
)
GO

-- WeChat keyword auto-replies (wxservice): username is the keyword, moneys the reply
CREATE TABLE autosend (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    username nvarchar(200) DEFAULT '',
    moneys ntext DEFAULT ''
)
GO

-- Back-office accounts: admin/login.aspx signs in against them for AdminCs
CREATE TABLE admin (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    username nvarchar(50) DEFAULT '',
    password nvarchar(50) DEFAULT ''
)
GO

-- First data

SET IDENTITY_INSERT basicinfo ON
GO
insert into basicinfo (id, title, keywords, discription, wxWelcome, wxWelcomeTitle, wxWelcomePic) values (1, N'示例客运 Sample Bus Company', N'示例客运，公交线路，客运班车，Bus routes', N'示例客运有限公司：城市公交、城际客运与包车服务。Sample Bus Company runs city bus, intercity coach and charter services.', N'欢迎关注示例客运！回复线路名称查询公交线路，回复 H 查看帮助。', N'欢迎关注示例客运', N'UpImg/welcome.jpg')
GO
SET IDENTITY_INSERT basicinfo OFF
GO

SET IDENTITY_INSERT Service ON
GO
insert into Service (id, title) values (10, N'示例客运')
GO
SET IDENTITY_INSERT Service OFF
GO

insert into admin (username, password) values (N'admin', N'admin')
GO
