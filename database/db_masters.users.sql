-- db_masters, the user master: designations, the user list, the user's screen and save (users of db_general),
-- the ERP modules.

CREATE TABLE designation (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, deptid INT, coid INT, boid INT,
  isactive TINYINT(1) NOT NULL DEFAULT 1);

INSERT INTO designation (id, name, deptid, coid, boid) VALUES (1, 'Manager', 1, 1, 1), (2, 'Executive', 2, 1, 1);

DELIMITER //

-- A page of the users (or the one whose userid is given; name, user name or e-mail LIKE search), then the total count.
CREATE PROCEDURE pr_getAllUsers(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                userid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS u.id AS userid, u.username, u.firstname, u.lastname, u.name, u.email AS emailid, u.mobile, u.departmentid,
         d.name AS department, u.designationid, g.name AS designation, u.roleid, r.name AS role, u.isactive, u.coid, u.boid
    FROM db_general.users u LEFT JOIN department d ON d.id = u.departmentid LEFT JOIN designation g ON g.id = u.designationid
         LEFT JOIN db_general.roles r ON r.id = u.roleid
   WHERE (IFNULL(userid, 0) = 0 OR u.id = userid) AND (IFNULL(coid, 0) = 0 OR u.coid = coid)
     AND (IFNULL(search, '') = '' OR u.name LIKE CONCAT('%', search, '%') OR u.username LIKE CONCAT('%', search, '%')
          OR u.email LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', u.name, IF(sort = 'username', u.username, LPAD(u.id, 10, '0'))), NULL) DESC,
            IF(sort = 'name', u.name, IF(sort = 'username', u.username, LPAD(u.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The user screen's lists: departments, designations, roles, branches, users (to report to); then the user and the user's branches.
CREATE PROCEDURE pr_commonapi_Usermst(coid INT, boid INT, userid INT)
BEGIN
  SELECT d.id, d.name FROM department d WHERE d.isactive = 1 AND (IFNULL(coid, 0) = 0 OR d.coid = coid) ORDER BY d.name;
  SELECT g.id, g.name, g.deptid FROM designation g WHERE g.isactive = 1 AND (IFNULL(coid, 0) = 0 OR g.coid = coid) ORDER BY g.name;
  SELECT r.id, r.name FROM db_general.roles r ORDER BY r.id;
  SELECT b.id, b.name, b.coid FROM db_general.branch b WHERE IFNULL(coid, 0) = 0 OR b.coid = coid ORDER BY b.id;
  SELECT u.id, u.username, u.name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT u.id AS userid, u.firstname, u.lastname, u.email AS emailid, u.username, u.password AS usrpwd, u.department, u.departmentid,
         u.designationid, u.mobile, u.isactive, u.mobileuser, u.designation, u.coid, u.boid, u.shifttimein, u.shifttimeout, u.roleid
    FROM db_general.users u WHERE u.id = userid;
  SELECT b.id, b.userid, b.boid, b.coid, b.isactive, b.reportingto, b.roleid FROM db_general.userbranches b WHERE b.userid = userid;
END //

-- Insert or Update a user (the one row of user_tvp; Update names it by its userid) with its branches, which replace the old ones.
CREATE PROCEDURE pr_saveuser(statementtype VARCHAR(20), userid INT, user_tvp LONGTEXT, userbranches_tvp LONGTEXT, accesstoken VARCHAR(500))
BEGIN
  DECLARE v_id INT;
  DROP TEMPORARY TABLE IF EXISTS tmp_user;
  CREATE TEMPORARY TABLE tmp_user AS
    SELECT j.firstname, j.lastname, j.emailid, TRIM(j.username) AS username, j.usrpwd, j.department, NULLIF(j.departmentid, '') AS departmentid,
           NULLIF(j.designationid, '') AS designationid, j.mobile, IFNULL(j.isactive, '1') IN ('1', 'true') AS isactive,
           j.mobileuser IN ('1', 'true') AS mobileuser, j.designation, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid,
           NULLIF(j.userid, '') AS userid, j.shifttimein, j.shifttimeout, NULLIF(j.roleid, '') AS roleid
      FROM JSON_TABLE(user_tvp, '$[*]' COLUMNS(
             firstname VARCHAR(100) PATH '$.firstname', lastname VARCHAR(100) PATH '$.lastname', emailid VARCHAR(200) PATH '$.emailid',
             username VARCHAR(100) PATH '$.username', usrpwd VARCHAR(100) PATH '$.usrpwd', department VARCHAR(100) PATH '$.department',
             departmentid VARCHAR(20) PATH '$.departmentid', designationid VARCHAR(20) PATH '$.designationid', mobile VARCHAR(50) PATH '$.mobile',
             isactive VARCHAR(10) PATH '$.isactive', mobileuser VARCHAR(10) PATH '$.mobileuser', designation VARCHAR(100) PATH '$.designation',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', userid VARCHAR(20) PATH '$.userid',
             shifttimein VARCHAR(20) PATH '$.shifttimein', shifttimeout VARCHAR(20) PATH '$.shifttimeout', roleid VARCHAR(20) PATH '$.roleid')) j
     LIMIT 1;
  SELECT t.userid INTO v_id FROM tmp_user t;
  IF IFNULL((SELECT t.username FROM tmp_user t), '') = '' THEN
    SELECT 0 AS id, 'User name is required' AS message;
  ELSEIF statementtype = 'Insert' AND IFNULL((SELECT t.usrpwd FROM tmp_user t), '') = '' THEN
    SELECT 0 AS id, 'Password is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM db_general.users u JOIN tmp_user t ON t.username = u.username
                  WHERE statementtype = 'Insert' OR u.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, 'User name already exists' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM db_general.users u WHERE u.id = v_id) THEN
    SELECT 0 AS id, 'User not found' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO db_general.users (username, password, createdby) SELECT t.username, t.usrpwd, userid FROM tmp_user t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE db_general.users u SET u.modifiedby = userid, u.modifiedon = NOW() WHERE u.id = v_id;
    END IF;
    UPDATE db_general.users u JOIN tmp_user t
       SET u.username = t.username, u.password = IF(IFNULL(t.usrpwd, '') = '', u.password, t.usrpwd), u.firstname = t.firstname,
           u.lastname = t.lastname, u.name = TRIM(CONCAT(IFNULL(t.firstname, ''), ' ', IFNULL(t.lastname, ''))), u.email = t.emailid,
           u.mobile = t.mobile, u.department = t.department, u.departmentid = t.departmentid, u.designation = t.designation,
           u.designationid = t.designationid, u.isactive = t.isactive, u.mobileuser = t.mobileuser, u.coid = t.coid, u.boid = t.boid,
           u.fyid = IFNULL(u.fyid, (SELECT MAX(f.id) FROM db_general.financialyear f WHERE f.coid = t.coid)),
           u.shifttimein = t.shifttimein, u.shifttimeout = t.shifttimeout, u.roleid = t.roleid
     WHERE u.id = v_id;
    DELETE b FROM db_general.userbranches b WHERE b.userid = v_id;
    INSERT INTO db_general.userbranches (userid, coid, boid, isactive, reportingto, roleid)
      SELECT v_id, j.coid, j.boid, IFNULL(j.isactive, 1), j.reportingto, j.roleid
        FROM JSON_TABLE(IFNULL(userbranches_tvp, '[]'), '$[*]' COLUMNS(coid INT PATH '$.coid', boid INT PATH '$.boid',
               isactive INT PATH '$.isactive', reportingto INT PATH '$.reportingto', roleid INT PATH '$.roleid')) j;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_user;
END //

-- A page of the designations, then the total count.
CREATE PROCEDURE pr_getDesignation(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), userid INT,
                                   accesstoken VARCHAR(500))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS g.id, g.name, g.deptid, d.name AS department
    FROM designation g LEFT JOIN department d ON d.id = g.deptid
   WHERE g.isactive = 1 AND (IFNULL(coid, 0) = 0 OR g.coid = coid)
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', g.name, LPAD(g.id, 10, '0')), NULL) DESC, IF(sort = 'name', g.name, LPAD(g.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of the departments, then the total count.
CREATE PROCEDURE pr_getDepartments(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), userid INT,
                                   accesstoken VARCHAR(500))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS d.id, d.name
    FROM department d
   WHERE d.isactive = 1 AND (IFNULL(coid, 0) = 0 OR d.coid = coid)
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', d.name, LPAD(d.id, 10, '0')), NULL) DESC, IF(sort = 'name', d.name, LPAD(d.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The modules (the one whose moduleid is given); then a page of their functionalities (under functionalityid when given); then their count.
CREATE PROCEDURE pr_geterpmodules(coid INT, boid INT, PageNumber INT, PageSize INT, moduleid INT, functionalityid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT m.id AS moduleid, m.modulename, m.icon, m.orderno FROM db_general.modules m
   WHERE IFNULL(moduleid, 0) = 0 OR m.id = moduleid ORDER BY m.orderno, m.id;
  SELECT SQL_CALC_FOUND_ROWS f.id AS functionalityid, f.moduleid, m.modulename, f.functionality, f.label, f.routerlink, f.icon, f.parentid, f.orderno
    FROM db_general.functionalities f JOIN db_general.modules m ON m.id = f.moduleid
   WHERE (IFNULL(moduleid, 0) = 0 OR f.moduleid = moduleid) AND (IFNULL(functionalityid, 0) = 0 OR f.parentid = functionalityid)
   ORDER BY m.orderno, f.orderno, f.id
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

DELIMITER ;
