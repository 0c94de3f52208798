-- Seed data that a first start needs.
-- Logins (unit code / login / password):
--   HQ / admin / admin      administrator, USER_ID 1, role 1 with every right
--   SHOP01 / clerk / clerk  ordinary user, USER_ID 2, no role
--   HQ / newbie / newbie    USER_ID 3, never logged in (goes to the password change first)
--   HQ / gone / gone        USER_ID 4, departed
-- Units (ORG_ID code level): 1 HQ 01 head office; 2 NORTH 02; 3 BJ 03; 4 BJCY 04; 5 SHOP01 05 (shop);
--   6 EAST 02 inactive; 7 JV 01 second top-level unit.

INSERT INTO SYS_ORGANIZATION (ORG_ID, ORG_NAME, ORG_CODE, ORG_CITY, ORG_LEVEL, ORG_LAYER, ORG_PARENT_ID,
  ORG_IS_LEAF, ORG_MANAGER, ORG_TELEPHONE, ORG_ADDRESS, ORG_ACTIVE, ORG_UNUSED1, ORG_CREATE_ID, ORG_CREATE_DATE) VALUES
(1, '总公司', 'HQ', '110000', '01', 1, -1, 0, '张总', '010-60000001', '北京市东城区1号', 1, NULL, 1, '2020-01-01'),
(2, '华北大区', 'NORTH', '110000', '02', 2, 1, 0, '刘经理', '010-60000002', '北京市西城区2号', 1, NULL, 1, '2020-01-01'),
(3, '北京分公司', 'BJ', '110000', '03', 3, 2, 0, '陈经理', '010-60000003', '北京市海淀区3号', 1, NULL, 1, '2020-01-01'),
(4, '朝阳片区', 'BJCY', '110000', '04', 4, 3, 0, '赵主管', '010-60000004', '北京市朝阳区4号', 1, NULL, 1, '2020-01-01'),
(5, '朝阳一号店', 'SHOP01', '110000', '05', 5, 4, 1, '孙店长', '010-60000005', '北京市朝阳区5号', 1, '0', 1, '2020-01-01'),
(6, '华东大区', 'EAST', '310000', '02', 2, 1, 1, '周经理', '021-60000006', '上海市黄浦区6号', 0, NULL, 1, '2020-01-01'),
(7, '合资公司', 'JV', '440300', '01', 1, -1, 1, '吴总', '0755-60000007', '深圳市福田区7号', 1, NULL, 1, '2020-01-01');

INSERT INTO UR_USERS (USER_ID, USER_NAME, USER_ORG_ID, USER_LOGIN_NAME, USER_LOGIN_PASSWD, USER_LOGIN_DATE,
  USER_SEX, USER_EDUCATION, USER_TITLE, USER_ACTIVE, USER_OUT, USER_OUT_DATE, USER_UNLOCK_DATE, USER_ADMIN,
  USER_IN_DATE, USER_CREATE_ID, USER_CREATE_DATE) VALUES
(1, '系统管理员', 1, 'admin', 'admin', '2024-01-15 09:30:00', '1', '04', '管理员', 1, 0, NULL, '', 1, '2020-01-01', 1, '2020-01-01'),
(2, '王店员', 5, 'clerk', 'clerk', '2024-02-20 08:45:00', '2', '02', '店员', 1, 0, NULL, '', 0, '2021-03-01', 1, '2021-03-01'),
(3, '李新人', 1, 'newbie', 'newbie', '', '1', '03', '职员', 1, 0, NULL, '', 0, '2024-06-01', 1, '2024-06-01'),
(4, '赵离职', 1, 'gone', 'gone', '2023-05-10 17:00:00', '1', '03', '职员', 0, 1, '2023-06-30', '', 0, '2019-04-01', 1, '2019-04-01');

INSERT INTO UR_PART VALUES (1, '系统管理员', '拥有全部权限'), (2, '普通用户', '无权限');
INSERT INTO UR_USERS_PART VALUES (1, 1);

INSERT INTO SYS_FUNCTION VALUES
('06', '系统管理', '-1', 0, 1, 1),
('223', '用户维护', '06', 1, 2, 1),
('224', '考评原因', '06', 1, 2, 2),
('225', '考评', '06', 1, 2, 3);
INSERT INTO SYS_SUB_FUNC VALUES (1, '06', '分配用户角色', '26'), (2, '223', '设置用户密码', '01');
INSERT INTO SYS_PART_FUNC SELECT 1, FN_ID, 1 FROM SYS_FUNCTION;
INSERT INTO SYS_PART_SUB_FUNC SELECT 1, SF_ID, 1 FROM SYS_SUB_FUNC;

INSERT INTO SYS_KAOPIN_REASON VALUES (1, '按时完成任务', 5), (2, '迟到', -2), (3, '客户表扬', 10);
INSERT INTO SYS_KAOPIN VALUES
(1, 2, 3, '2024-03-10', '系统管理员', 10, 1, '2024-03-10 10:00:00', NULL, NULL),
(2, 3, 2, '2024-06-12', '系统管理员', -2, 1, '2024-06-12 09:00:00', NULL, NULL);

INSERT INTO CD_SEX VALUES ('1', '男'), ('2', '女');
INSERT INTO CD_EDUCATION VALUES ('01', '初中及以下'), ('02', '高中'), ('03', '大专'), ('04', '本科'), ('05', '硕士'), ('06', '博士');
INSERT INTO CD_BUSY VALUES ('0', '正常营业'), ('1', '繁忙'), ('2', '非常繁忙'), ('3', '暂停营业'),
  ('4', '盘点中'), ('5', '装修中'), ('6', '休息'), ('7', '停业');
INSERT INTO CD_ORG_LEVEL VALUES ('01', '总公司'), ('02', '大区'), ('03', '分公司'), ('04', '片区'), ('05', '门店');
INSERT INTO CD_REGION VALUES ('110000', '北京市'), ('310000', '上海市'), ('440100', '广州市'), ('440300', '深圳市'), ('320100', '南京市');

INSERT INTO CODE_TABLE_LIST VALUES
(1, 'CD_SEX', 'SYSTEM', '性别', '用户性别', '1', '男', 1),
(2, 'CD_EDUCATION', 'SYSTEM', '学历', '用户学历', '04', '本科', 1),
(3, 'CD_BUSY', 'SYSTEM', '营业状态', '门店营业状态', '0', '正常营业', 1),
(4, 'CD_ORG_LEVEL', 'SYSTEM', '机构级别', '组织机构级别', '01', '总公司', 0),
(5, 'CD_REGION', 'SYSTEM', '地区', '城市地区', '110000', '北京市', 1);

INSERT INTO SYS_UNI_ID VALUES ('SYS_KAOPIN', 2), ('SYS_KAOPIN_REASON', 3), ('SYS_ORGANIZATION', 7), ('UR_PART', 2), ('UR_USERS', 4);

INSERT INTO SYS_MID_SEARCH VALUES
('OG', 'SELECT ORG_ID, ORG_NAME FROM SYS_ORGANIZATION ORDER BY ORG_LAYER, ORG_ID'),
('UR', 'SELECT USER_ID, USER_NAME FROM UR_USERS ORDER BY USER_ID'),
('SX', 'SELECT CODE_VALUE, CODE_NAME FROM CD_REGION ORDER BY CODE_VALUE'),
('KR', 'SELECT KR_ID, KR_REASON FROM SYS_KAOPIN_REASON ORDER BY KR_ID');

-- Seed of the src/Organization library.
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
