-- db_general, users and rights: the user master's own fields on users, the user's branches, roles and their rights,
-- item-category rights; the procedures of the rights screens and the org chart.

ALTER TABLE users ADD COLUMN IF NOT EXISTS firstname VARCHAR(100), ADD COLUMN IF NOT EXISTS lastname VARCHAR(100),
  ADD COLUMN IF NOT EXISTS mobile VARCHAR(50), ADD COLUMN IF NOT EXISTS department VARCHAR(100), ADD COLUMN IF NOT EXISTS departmentid INT,
  ADD COLUMN IF NOT EXISTS designation VARCHAR(100), ADD COLUMN IF NOT EXISTS designationid INT, ADD COLUMN IF NOT EXISTS mobileuser TINYINT(1),
  ADD COLUMN IF NOT EXISTS shifttimein VARCHAR(20), ADD COLUMN IF NOT EXISTS shifttimeout VARCHAR(20), ADD COLUMN IF NOT EXISTS roleid INT,
  ADD COLUMN IF NOT EXISTS createdby INT, ADD COLUMN IF NOT EXISTS createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  ADD COLUMN IF NOT EXISTS modifiedby INT, ADD COLUMN IF NOT EXISTS modifiedon DATETIME;
CREATE TABLE userbranches (id INT AUTO_INCREMENT PRIMARY KEY, userid INT NOT NULL, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1,
  reportingto INT, roleid INT);
CREATE TABLE roles (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT);
CREATE TABLE rolerights (
  id INT AUTO_INCREMENT PRIMARY KEY, roleid INT NOT NULL, moduleid INT NOT NULL, functionalityid INT NOT NULL,
  canview TINYINT(1) DEFAULT 0, cancreate TINYINT(1) DEFAULT 0, canedit TINYINT(1) DEFAULT 0, candelete TINYINT(1) DEFAULT 0,
  canprint TINYINT(1) DEFAULT 0, canemail TINYINT(1) DEFAULT 0, canimport TINYINT(1) DEFAULT 0, canexport TINYINT(1) DEFAULT 0,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, coid INT, boid INT);
-- type 'U': refid is a user; 'R': a role
CREATE TABLE itemcategoryrights (id INT AUTO_INCREMENT PRIMARY KEY, type CHAR(1) NOT NULL, refid INT NOT NULL, itemcategoryid INT NOT NULL,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

INSERT INTO roles (id, name, coid, boid) VALUES (1, 'Administrator', 1, 1), (2, 'User', 1, 1);
INSERT INTO userbranches (userid, coid, boid, reportingto, roleid) VALUES (1, 1, 1, 0, 1);

DELIMITER //

-- The functionalities of the module (under one functionality when it is given) with the user's rights, 0 where none.
CREATE PROCEDURE pr_getuserrights(coid INT, boid INT, moduleid INT, functionalityid INT, userid INT)
BEGIN
  SELECT IFNULL(r.id, 0) AS id, userid AS userid, f.moduleid, f.id AS functionalityid, f.functionality, f.label,
         IFNULL(r.canview, 0) AS canview, IFNULL(r.cancreate, 0) AS cancreate, IFNULL(r.canedit, 0) AS canedit,
         IFNULL(r.candelete, 0) AS candelete, IFNULL(r.canprint, 0) AS canprint, IFNULL(r.canemail, 0) AS canemail,
         IFNULL(r.canimport, 0) AS canimport, IFNULL(r.canexport, 0) AS canexport, IFNULL(r.canconfirm, 0) AS canconfirm
    FROM functionalities f LEFT JOIN userrights r ON r.functionalityid = f.id AND r.userid = userid
   WHERE f.moduleid = moduleid AND (IFNULL(functionalityid, 0) = 0 OR f.parentid = functionalityid)
   ORDER BY f.orderno, f.id;
END //

-- The same for a role.
CREATE PROCEDURE pr_getrolesrights(coid INT, boid INT, moduleid INT, functionalityid INT, roleid INT)
BEGIN
  SELECT IFNULL(r.id, 0) AS id, roleid AS roleid, f.moduleid, f.id AS functionalityid, f.functionality, f.label,
         IFNULL(r.canview, 0) AS canview, IFNULL(r.cancreate, 0) AS cancreate, IFNULL(r.canedit, 0) AS canedit,
         IFNULL(r.candelete, 0) AS candelete, IFNULL(r.canprint, 0) AS canprint, IFNULL(r.canemail, 0) AS canemail,
         IFNULL(r.canimport, 0) AS canimport, IFNULL(r.canexport, 0) AS canexport
    FROM functionalities f LEFT JOIN rolerights r ON r.functionalityid = f.id AND r.roleid = roleid
   WHERE f.moduleid = moduleid AND (IFNULL(functionalityid, 0) = 0 OR f.parentid = functionalityid)
   ORDER BY f.orderno, f.id;
END //

-- The rights granted (canview) to a user (type 'U') or a role (type 'R'), of one module or of all when moduleid is 0.
CREATE PROCEDURE pr_getuserrightsviewdata(coid INT, boid INT, moduleid INT, functionalityid INT, userid INT, type VARCHAR(5))
BEGIN
  SELECT m.id AS moduleid, m.modulename, f.id AS functionalityid, f.functionality, f.label, r.canview, r.cancreate, r.canedit,
         r.candelete, r.canprint, r.canemail, r.canimport, r.canexport, r.canconfirm
    FROM (SELECT u.moduleid, u.functionalityid, u.canview, u.cancreate, u.canedit, u.candelete, u.canprint, u.canemail, u.canimport,
                 u.canexport, u.canconfirm
            FROM userrights u WHERE IFNULL(type, 'U') <> 'R' AND u.userid = userid
          UNION ALL
          SELECT o.moduleid, o.functionalityid, o.canview, o.cancreate, o.canedit, o.candelete, o.canprint, o.canemail, o.canimport,
                 o.canexport, 0
            FROM rolerights o WHERE type = 'R' AND o.roleid = userid) r
    JOIN functionalities f ON f.id = r.functionalityid JOIN modules m ON m.id = r.moduleid
   WHERE r.canview = 1 AND (IFNULL(moduleid, 0) = 0 OR r.moduleid = moduleid)
     AND (IFNULL(functionalityid, 0) = 0 OR f.parentid = functionalityid)
   ORDER BY m.orderno, f.orderno, f.id;
END //

-- The rows replace the rights of their users in the module.
CREATE PROCEDURE pr_saveuserrights(coid INT, boid INT, userid INT, moduleid INT, rights_tvp LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_rights;
  CREATE TEMPORARY TABLE tmp_rights AS
    SELECT IFNULL(NULLIF(j.userid, '0'), userid) AS userid, IFNULL(NULLIF(j.moduleid, '0'), moduleid) AS moduleid, j.functionalityid,
           j.canview IN ('1', 'true') AS canview, j.cancreate IN ('1', 'true') AS cancreate, j.canedit IN ('1', 'true') AS canedit,
           j.candelete IN ('1', 'true') AS candelete, j.canprint IN ('1', 'true') AS canprint, j.canemail IN ('1', 'true') AS canemail,
           j.canimport IN ('1', 'true') AS canimport, j.canexport IN ('1', 'true') AS canexport,
           j.canconfirm IN ('1', 'true') AS canconfirm, IFNULL(NULLIF(j.createdby, '0'), userid) AS createdby
      FROM JSON_TABLE(rights_tvp, '$[*]' COLUMNS(
             userid VARCHAR(20) PATH '$.userid', moduleid VARCHAR(20) PATH '$.moduleid', functionalityid INT PATH '$.functionalityid',
             canview VARCHAR(10) PATH '$.canview', cancreate VARCHAR(10) PATH '$.cancreate', canedit VARCHAR(10) PATH '$.canedit',
             candelete VARCHAR(10) PATH '$.candelete', canprint VARCHAR(10) PATH '$.canprint', canemail VARCHAR(10) PATH '$.canemail',
             canimport VARCHAR(10) PATH '$.canimport', canexport VARCHAR(10) PATH '$.canexport', canconfirm VARCHAR(10) PATH '$.canconfirm',
             createdby VARCHAR(20) PATH '$.createdby')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_rights t) THEN
    SELECT 0 AS id, 'No rights given' AS message;
  ELSE
    DELETE r FROM userrights r JOIN (SELECT DISTINCT t.userid, t.moduleid FROM tmp_rights t) k ON k.userid = r.userid AND k.moduleid = r.moduleid;
    INSERT INTO userrights (userid, moduleid, functionalityid, canview, cancreate, canedit, candelete, canprint, canemail, canimport, canexport,
                            canconfirm, createdby, coid, boid)
      SELECT t.userid, t.moduleid, t.functionalityid, t.canview, t.cancreate, t.canedit, t.candelete, t.canprint, t.canemail, t.canimport,
             t.canexport, t.canconfirm, t.createdby, coid, boid
        FROM tmp_rights t;
    SELECT (SELECT CAST(MIN(t.userid) AS SIGNED) FROM tmp_rights t) AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_rights;
END //

-- The rows replace the role's rights in the module.
CREATE PROCEDURE pr_saverolerights(coid INT, boid INT, roleid INT, userid INT, moduleid INT, rights_tvp LONGTEXT)
BEGIN
  IF IFNULL(roleid, 0) = 0 THEN
    SELECT 0 AS id, 'Role is required' AS message;
  ELSE
    DELETE r FROM rolerights r WHERE r.roleid = roleid AND r.moduleid = moduleid;
    INSERT INTO rolerights (roleid, moduleid, functionalityid, canview, cancreate, canedit, candelete, canprint, canemail, canimport, canexport,
                            createdby, coid, boid)
      SELECT roleid, moduleid, j.functionalityid, j.canview IN ('1', 'true'), j.cancreate IN ('1', 'true'), j.canedit IN ('1', 'true'),
             j.candelete IN ('1', 'true'), j.canprint IN ('1', 'true'), j.canemail IN ('1', 'true'), j.canimport IN ('1', 'true'),
             j.canexport IN ('1', 'true'), userid, coid, boid
        FROM JSON_TABLE(rights_tvp, '$[*]' COLUMNS(
               functionalityid INT PATH '$.functionalityid', canview VARCHAR(10) PATH '$.canview', cancreate VARCHAR(10) PATH '$.cancreate',
               canedit VARCHAR(10) PATH '$.canedit', candelete VARCHAR(10) PATH '$.candelete', canprint VARCHAR(10) PATH '$.canprint',
               canemail VARCHAR(10) PATH '$.canemail', canimport VARCHAR(10) PATH '$.canimport', canexport VARCHAR(10) PATH '$.canexport')) j;
    SELECT roleid AS id, 'Saved successfully' AS message;
  END IF;
END //

-- The rows (item categories) replace the item-category rights of the user (refid, else userid) under categoryid (all when 0).
CREATE PROCEDURE pr_saveitemcategoryrights(coid INT, boid INT, userid INT, categoryid INT, rights_tvp LONGTEXT, refid INT)
BEGIN
  CALL pr_saveitemcategoryrights_of('U', coid, boid, userid, categoryid, rights_tvp, refid);
END //

-- The same for a role (refid).
CREATE PROCEDURE pr_saveitemcategoryrights_role(coid INT, boid INT, userid INT, categoryid INT, rights_tvp LONGTEXT, refid INT)
BEGIN
  CALL pr_saveitemcategoryrights_of('R', coid, boid, userid, categoryid, rights_tvp, refid);
END //

CREATE PROCEDURE pr_saveitemcategoryrights_of(type CHAR(1), coid INT, boid INT, userid INT, categoryid INT, rights_tvp LONGTEXT, refid INT)
BEGIN
  DECLARE v_ref INT DEFAULT IF(IFNULL(refid, 0) > 0, refid, userid);
  IF IFNULL(v_ref, 0) = 0 THEN
    SELECT 0 AS id, 'User or role is required' AS message;
  ELSE
    DELETE r FROM itemcategoryrights r JOIN db_mm.itemcategory c ON c.id = r.itemcategoryid
     WHERE r.type = type AND r.refid = v_ref AND (IFNULL(categoryid, 0) = 0 OR c.id = categoryid OR c.parentid = categoryid);
    INSERT INTO itemcategoryrights (type, refid, itemcategoryid, coid, boid, createdby)
      SELECT type, v_ref, j.itemcategoryid, coid, boid, userid
        FROM JSON_TABLE(rights_tvp, '$[*]' COLUMNS(itemcategoryid INT PATH '$.itemcategoryid')) j
       WHERE IFNULL(j.itemcategoryid, 0) > 0;
    SELECT v_ref AS id, 'Saved successfully' AS message;
  END IF;
END //

-- The org chart: the user (or, when userid is 0, everyone who reports to no one) at level 0 and, below, who reports to whom.
CREATE PROCEDURE pr_getuserwise_childdata(coid INT, boid INT, userid INT)
BEGIN
  WITH RECURSIVE chart (id, username, label, parentid, `level`) AS (
    SELECT u.id, u.username, IFNULL(u.name, u.username), IFNULL(b.reportingto, 0), 0
      FROM users u LEFT JOIN userbranches b ON b.userid = u.id AND b.boid = boid
     WHERE u.isactive = 1 AND IF(IFNULL(userid, 0) > 0, u.id = userid, IFNULL(b.reportingto, 0) = 0)
    UNION ALL
    SELECT u.id, u.username, IFNULL(u.name, u.username), b.reportingto, c.`level` + 1
      FROM chart c JOIN userbranches b ON b.reportingto = c.id AND b.boid = boid JOIN users u ON u.id = b.userid
     WHERE u.isactive = 1 AND c.`level` < 20)
  SELECT c.id, c.username, c.label, c.parentid, c.`level` FROM chart c ORDER BY c.`level`, c.label;
END //

-- The user whose user name or e-mail is the reference, with the password.
CREATE PROCEDURE pr_getpassword(reference VARCHAR(200))
BEGIN
  IF EXISTS (SELECT 1 FROM users u WHERE (u.username = reference OR u.email = reference) AND u.isactive = 1) THEN
    SELECT u.id, u.username, u.name, u.email, u.password FROM users u WHERE (u.username = reference OR u.email = reference) AND u.isactive = 1;
  ELSE
    SELECT 0 AS id, 'User not found' AS message;
  END IF;
END //

DELIMITER ;
