-- Groupware の共有テーブル (Microsoft SQL Server)
-- ユーザーごとのテーブル (tb_Schedule1_, tb_Schedule2_, tb_Todo_, tb_TimeCard_) は GroupwareManager が作成する

-- ユーザー
CREATE TABLE tb_User(UserID varchar(30), UserName varchar(100), Furigana varchar(100), Busyo varchar(100),
	Yakusyoku varchar(100), Denwa varchar(100), Naisen varchar(100), Keitai varchar(100), Mail varchar(200),
	KeitaiMail varchar(200), Yuubin varchar(100), Jyuusyo varchar(200), Memo1 varchar(1000), Memo2 varchar(1000),
	Memo3 varchar(1000), Memo4 varchar(1000))

-- グループ
CREATE TABLE tb_Group(GroupID int, GroupName varchar(100), UserID varchar(30), UserName varchar(100), Junban int, MainGroup int)

-- 設備
CREATE TABLE tb_SetubiGroup(GroupID int, GroupName varchar(100), SetubiID varchar(30), SetubiMei varchar(100), Junban int)
CREATE TABLE tb_SetubiID(SetubiID int, SetubiMei varchar(100))

-- アドレス帳 (Koumoku1～10 の見出しは tb_AddressSettei の Retumei、Bangou の順)
CREATE TABLE tb_Address(ID int, Namae varchar(100), Furigana varchar(100), Syamei varchar(100), Busyo varchar(100),
	Denwa varchar(100), Mail varchar(200), Koumoku1 varchar(200), Koumoku2 varchar(200), Koumoku3 varchar(200),
	Koumoku4 varchar(200), Koumoku5 varchar(200), Koumoku6 varchar(200), Koumoku7 varchar(200), Koumoku8 varchar(200),
	Koumoku9 varchar(200), Koumoku10 varchar(200))
CREATE TABLE tb_AddressSettei(Bangou int, Retumei varchar(100))

-- 行き先
CREATE TABLE tb_Ikisaki(UserID varchar(30), UserName varchar(100), Zyoutai varchar(100), Bikou varchar(1000))

-- 伝言メモ
CREATE TABLE tb_DenwaMemo(MemoID int, UserID varchar(30), UserName2 varchar(100), Aite varchar(100),
	DenwaBangou varchar(100), Renraku varchar(1000), Bikou varchar(1000), Nitizi datetime)

-- 回覧板
CREATE TABLE tb_Kairanban1(ID int IDENTITY, UserID varchar(30), UserName varchar(100), Daimei varchar(1000),
	Naiyou varchar(4000), Sakuseibi datetime DEFAULT GETDATE())
CREATE TABLE tb_Kairanban2(ID int, UserID varchar(30), UserName varchar(100), Kakunin int, Bikou varchar(1000))

-- ワークフロー
CREATE TABLE tb_Workflow1(ID int IDENTITY, UserID varchar(30), UserName varchar(100), Daimei varchar(1000),
	Naiyou varchar(4000), Sakuseibi datetime DEFAULT GETDATE())
CREATE TABLE tb_Workflow2(ID int, UserID varchar(30), UserName varchar(100), Syounin int, Bikou varchar(1000),
	Junban int IDENTITY)

-- 掲示板
CREATE TABLE tb_KeizibanThema(ID int IDENTITY, UserID varchar(30), UserName varchar(100), Daimei varchar(1000),
	Sakuseibi datetime DEFAULT GETDATE())
CREATE TABLE tb_KeizibanRes(ID int, UserID varchar(30), UserName varchar(100), Naiyou varchar(4000),
	Nitizi datetime DEFAULT GETDATE())
