-- Tables, views and procedures of the application's database (MariaDB, lower_case_table_names=1).
-- Flags are INT, not TINYINT(1), so the client reads them as 0/1 and not as booleans.
-- USER_LOGIN_DATE and USER_UNLOCK_DATE are text: the code stores '' and culture-formatted dates there.

CREATE TABLE SYS_ORGANIZATION (
  ORG_ID int PRIMARY KEY,
  ORG_NAME varchar(100) NOT NULL,
  ORG_CODE varchar(64) NOT NULL UNIQUE,
  ORG_CITY varchar(32),
  ORG_LEVEL varchar(2),
  ORG_LAYER int,
  ORG_PARENT_ID int NOT NULL DEFAULT -1,
  ORG_EMAIL_ADDRESS varchar(100),
  ORG_POST_CODE varchar(10),
  ORG_IS_LEAF int,
  ORG_MANAGER varchar(50),
  ORG_MANAGER_PHONE varchar(50),
  ORG_ADDRESS varchar(255),
  ORG_BILL_ADDRESS varchar(255),
  ORG_TELEPHONE varchar(50),
  ORG_FAX varchar(50),
  ORG_UNITE int,
  ORG_ACTIVE int DEFAULT 1,
  ORG_NOTE varchar(1000),
  ORG_CREATE_ID int,
  ORG_CREATE_DATE datetime,
  ORG_UPDATE_ID int,
  ORG_UPDATE_DATE datetime,
  ORG_UNUSED1 varchar(255),
  ORG_UNUSED2 varchar(255),
  ORG_UNUSED3 varchar(255),
  ORG_UNUSED4 varchar(255),
  KEY (ORG_PARENT_ID)
);

CREATE TABLE UR_USERS (
  USER_ID int PRIMARY KEY,
  USER_NAME varchar(100) NOT NULL,
  USER_ORG_ID int NOT NULL,
  USER_LOGIN_NAME varchar(50) NOT NULL,
  USER_LOGIN_PASSWD varchar(50),
  USER_LOGIN_DATE varchar(32),
  USER_PHONE varchar(50),
  USER_MOBILE varchar(50),
  USER_EMAIL varchar(100),
  USER_WORK_NO varchar(64),
  USER_SEX varchar(2),
  USER_BIRTHDAY datetime,
  USER_WORKED varchar(255),
  USER_EDUCATION varchar(2),
  USER_ORIGIN varchar(32),
  USER_TITLE varchar(50),
  USER_WORK_LIMIT varchar(255),
  USER_IDENT_NO varchar(18),
  USER_IN_DATE datetime,
  USER_AREA varchar(32),
  USER_ADDRESS varchar(255),
  USER_POSTAL varchar(20),
  USER_ACTIVE int,
  USER_OUT int DEFAULT 0,
  USER_OUT_DATE datetime,
  USER_NOTE varchar(1000),
  USER_CREATE_ID int,
  USER_CREATE_DATE datetime,
  USER_UPDATE_ID int,
  USER_UPDATE_DATE datetime,
  USER_PASSWD_CHANGE_DATE datetime,
  USER_UNLOCK_DATE varchar(32),
  USER_ADMIN int,
  USER_UNUSED1 varchar(255),
  USER_UNUSED2 varchar(255),
  USER_UNUSED3 varchar(255),
  USER_UNUSED4 varchar(255),
  UNIQUE KEY (USER_ORG_ID, USER_LOGIN_NAME)
);

CREATE VIEW V_ALL_USERS AS
  SELECT U.*, O.ORG_NAME FROM UR_USERS U LEFT JOIN SYS_ORGANIZATION O ON O.ORG_ID = U.USER_ORG_ID;

CREATE TABLE UR_PART (
  PART_ID int PRIMARY KEY,
  PART_NAME varchar(64) NOT NULL UNIQUE,
  PART_DESC varchar(255)
);

CREATE TABLE UR_USERS_PART (
  UP_USER_ID int,
  UP_PART_ID int,
  PRIMARY KEY (UP_USER_ID, UP_PART_ID)
);

CREATE TABLE SYS_FUNCTION (
  FN_ID varchar(32) PRIMARY KEY,
  FN_NAME varchar(100) NOT NULL,
  FN_PARENT_ID varchar(32) NOT NULL,
  FN_IS_LEAF int NOT NULL,
  FN_LAYER int NOT NULL,
  FN_ORDER int NOT NULL
);

CREATE TABLE SYS_SUB_FUNC (
  SF_ID int PRIMARY KEY,
  SF_FN_ID varchar(32) NOT NULL,
  SF_NAME varchar(100) NOT NULL,
  SF_NAME_ID varchar(32) NOT NULL
);

CREATE TABLE SYS_PART_FUNC (
  PF_PART_ID int,
  PF_FN_ID varchar(32),
  PF_IS_FUNC int DEFAULT 1,
  PRIMARY KEY (PF_PART_ID, PF_FN_ID)
);

CREATE TABLE SYS_PART_SUB_FUNC (
  PSF_PART_ID int,
  PSF_SF_ID int,
  PSF_IS_FUNC int DEFAULT 1,
  PRIMARY KEY (PSF_PART_ID, PSF_SF_ID)
);

CREATE TABLE SYS_KAOPIN_REASON (
  KR_ID int PRIMARY KEY,
  KR_REASON varchar(255) NOT NULL,
  KR_FENZHI int
);

CREATE TABLE SYS_KAOPIN (
  SK_ID int PRIMARY KEY,
  SK_USER_ID int,
  SK_KR_ID int,
  SK_DATE datetime,
  SK_KAOPIN_MAN varchar(50),
  SK_FENZHI int,
  SK_CREATE_ID int,
  SK_CREATE_DATE datetime,
  SK_UPDATE_ID int,
  SK_UPDATE_DATE datetime,
  KEY (SK_USER_ID)
);

CREATE TABLE CODE_TABLE_LIST (
  DTB_ID int PRIMARY KEY,
  DTB_TABLE_NAME varchar(64) NOT NULL,
  DTB_TABLE_TYPE varchar(32),
  DTC_DISPLAY_NAME varchar(100),
  DTC_DESC varchar(255),
  DTC_DEFAULT_VALUE varchar(32),
  DTC_DEFAULT_NAME varchar(100),
  DTC_MODIFY int
);

CREATE TABLE CD_SEX (CODE_VALUE varchar(32) PRIMARY KEY, CODE_NAME varchar(100) NOT NULL);
CREATE TABLE CD_EDUCATION (CODE_VALUE varchar(32) PRIMARY KEY, CODE_NAME varchar(100) NOT NULL);
CREATE TABLE CD_BUSY (CODE_VALUE varchar(32) PRIMARY KEY, CODE_NAME varchar(100) NOT NULL);
CREATE TABLE CD_ORG_LEVEL (CODE_VALUE varchar(32) PRIMARY KEY, CODE_NAME varchar(100) NOT NULL);
CREATE TABLE CD_REGION (CODE_VALUE varchar(32) PRIMARY KEY, CODE_NAME varchar(100) NOT NULL);

-- Framework tables: the last key given out per table, and the (value, name) lists of the pickers.
CREATE TABLE SYS_UNI_ID (UNI_TABLE varchar(64) PRIMARY KEY, UNI_NEXT int NOT NULL);
CREATE TABLE SYS_MID_SEARCH (MS_CODE varchar(32) PRIMARY KEY, MS_SQL varchar(2000));

-- Objects of the src/Organization library.

-- Departments, users, ranks (positions) and stations, read through DBOperator.
CREATE TABLE Depts (
  DeptID VARCHAR(20) NOT NULL PRIMARY KEY,
  DeptName VARCHAR(100) NOT NULL,
  DeptSort INT NOT NULL DEFAULT 0,
  DeptParentID VARCHAR(20) NULL
);
CREATE TABLE Positions (
  PosiID VARCHAR(20) NOT NULL PRIMARY KEY,
  PosiName VARCHAR(50) NOT NULL,
  PosiDesc VARCHAR(255) NULL,
  delFlag INT NOT NULL DEFAULT 0
);
CREATE TABLE Users (
  UserID VARCHAR(20) NOT NULL PRIMARY KEY,
  UserName VARCHAR(100) NOT NULL,
  DeptID VARCHAR(20) NOT NULL,
  PosiID VARCHAR(20) NULL,
  deleteFlag INT NOT NULL DEFAULT 0
);
CREATE TABLE Station (
  statID VARCHAR(20) NOT NULL PRIMARY KEY,
  statName VARCHAR(50) NOT NULL,
  statDesc VARCHAR(255) NULL,
  PosiID VARCHAR(20) NOT NULL
);
-- Departments that a user may see in a role.
CREATE TABLE RoleDepts (
  UserID VARCHAR(20) NOT NULL,
  RoleCode VARCHAR(50) NOT NULL,
  DeptID VARCHAR(20) NOT NULL,
  PRIMARY KEY (UserID, RoleCode, DeptID)
);

CREATE VIEW vw_depts AS SELECT DeptID, DeptName, DeptSort, DeptParentID FROM Depts;
CREATE VIEW vw_users AS
  SELECT u.UserID, u.UserName, u.DeptID, p.PosiName, u.deleteFlag
  FROM Users u LEFT JOIN Positions p ON p.PosiID = u.PosiID;

DELIMITER //
CREATE PROCEDURE pt_RoleDepts(IN userId VARCHAR(20), IN roleCode VARCHAR(50))
BEGIN
  SELECT r.DeptID FROM RoleDepts r WHERE r.UserID = userId AND r.RoleCode = roleCode ORDER BY r.DeptID;
END //
DELIMITER ;

-- Units, cities and rights of OrganizationController (SubSonic.Generated).
CREATE TABLE City (
  CityId INT NOT NULL PRIMARY KEY,
  CityName VARCHAR(50) NOT NULL
);
CREATE TABLE Organization (
  OrganizationId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ParOrganizationId INT NOT NULL DEFAULT 0,
  OrganizationName VARCHAR(100) NOT NULL,
  Sort INT NOT NULL DEFAULT 0,
  Enable TINYINT(1) NOT NULL DEFAULT 1,
  CityId INT NULL,
  CreateDate DATETIME NULL,
  UpdateDate DATETIME NULL,
  UpdateUser VARCHAR(50) NULL
);
CREATE TABLE OrganizationControlCity (
  OrganizationId INT NOT NULL,
  CityId INT NOT NULL,
  PRIMARY KEY (OrganizationId, CityId),
  FOREIGN KEY (OrganizationId) REFERENCES Organization (OrganizationId) ON DELETE CASCADE
);
-- Units that each role may manage.
CREATE TABLE RoleOrganization (
  RoleId INT NOT NULL,
  OrganizationId INT NOT NULL,
  PRIMARY KEY (RoleId, OrganizationId)
);

DELIMITER //
CREATE PROCEDURE GetAllCityData()
BEGIN
  SELECT CityId, CityName FROM City ORDER BY CityId;
END //
CREATE PROCEDURE GetCityData(IN OrgId INT)
BEGIN
  SELECT c.CityId, c.CityName FROM OrganizationControlCity oc JOIN City c ON c.CityId = oc.CityId
  WHERE oc.OrganizationId = OrgId ORDER BY c.CityId;
END //
-- Merges unit OrgId1 into OrgId2: its child units go under OrgId2 and it is disabled.
CREATE PROCEDURE MargeOrganizationData(IN OrgId1 INT, IN OrgId2 INT)
BEGIN
  UPDATE Organization SET ParOrganizationId = OrgId2 WHERE ParOrganizationId = OrgId1;
  UPDATE Organization SET Enable = 0 WHERE OrganizationId = OrgId1;
END //
CREATE PROCEDURE MoveOrganizationData(IN OrgId1 INT, IN OrgId2 INT)
BEGIN
  UPDATE Organization SET ParOrganizationId = OrgId2 WHERE OrganizationId = OrgId1;
END //
-- Units that the roles in RoleIds (comma-separated role ids of user Uid) may manage.
CREATE PROCEDURE SpGetUnitByRight(IN Uid INT, IN RoleIds VARCHAR(1000))
BEGIN
  SELECT o.* FROM Organization o
  WHERE o.OrganizationId IN (SELECT r.OrganizationId FROM RoleOrganization r WHERE FIND_IN_SET(r.RoleId, RoleIds))
  ORDER BY o.Sort;
END //
DELIMITER ;
