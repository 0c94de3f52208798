-- Database objects and seed data of the src/Organization library (loaded before schema.sql).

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

INSERT INTO Depts VALUES
  ('1', 'Head Office', 1, NULL), ('2', 'Sales', 2, '1'), ('3', 'Engineering', 3, '1'), ('4', 'North Sales', 1, '2');
INSERT INTO Positions VALUES
  ('P1', 'Manager', 'Leads a department', 0), ('P2', 'Clerk', 'Office work', 0),
  ('P3', 'Engineer', 'Builds the products', 0), ('P9', 'Courier', 'No longer used', 1);
INSERT INTO Users VALUES
  ('u1', 'Alice', '1', 'P1', 0), ('u2', 'Bob', '2', 'P1', 0), ('u3', 'Carol', '2', 'P2', 0),
  ('u4', 'Dave', '2', 'P2', 1), ('u5', 'Erin', '3', 'P3', 0), ('u6', 'Frank', '4', 'P2', 0);
INSERT INTO Station VALUES
  ('S1', 'Board room', 'Management', 'P1'), ('S2', 'Front desk', 'Reception and filing', 'P2'),
  ('S3', 'Workshop', 'Assembly line', 'P3');
INSERT INTO RoleDepts VALUES
  ('u2', 'Sales_Manager', '2'), ('u2', 'Sales_Manager', '4'), ('u3', 'Sales_Manager', '4');

INSERT INTO City VALUES (1, 'Taipei'), (2, 'Taichung'), (3, 'Tainan'), (4, 'Kaohsiung');
INSERT INTO Organization (OrganizationId, ParOrganizationId, OrganizationName, Sort, Enable, CityId, CreateDate, UpdateUser) VALUES
  (1, 0, 'Head Office', 1, 1, 1, '2024-01-02 09:00:00', 'admin'),
  (2, 1, 'North Branch', 2, 1, 1, '2024-01-02 09:00:00', 'admin'),
  (3, 1, 'South Branch', 4, 1, 4, '2024-01-02 09:00:00', 'admin'),
  (4, 2, 'Taipei Shop', 3, 1, 1, '2024-01-05 09:00:00', 'admin'),
  (5, 3, 'Kaohsiung Shop', 5, 1, 4, '2024-01-05 09:00:00', 'admin');
INSERT INTO OrganizationControlCity VALUES (1, 1), (1, 2), (1, 3), (1, 4), (2, 1), (2, 2), (3, 3), (3, 4);
INSERT INTO RoleOrganization VALUES (1, 1), (1, 2), (1, 3), (1, 4), (1, 5), (2, 2), (2, 4), (3, 3), (3, 5);
