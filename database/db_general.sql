-- db_general: companies, branches, financial years, users, menus and the error log; the login and menu procedures.

CREATE TABLE company (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL);
CREATE TABLE branch (id INT AUTO_INCREMENT PRIMARY KEY, coid INT NOT NULL, name VARCHAR(200) NOT NULL);
CREATE TABLE financialyear (id INT AUTO_INCREMENT PRIMARY KEY, coid INT NOT NULL, name VARCHAR(20) NOT NULL, fromdate DATE NOT NULL, todate DATE NOT NULL);
CREATE TABLE users (
  id INT AUTO_INCREMENT PRIMARY KEY, username VARCHAR(100) NOT NULL UNIQUE, password VARCHAR(100) NOT NULL,
  name VARCHAR(200), email VARCHAR(200), coid INT, boid INT, fyid INT, isactive TINYINT(1) NOT NULL DEFAULT 1,
  useraccesstoken TEXT);
CREATE TABLE modules (id INT AUTO_INCREMENT PRIMARY KEY, modulename VARCHAR(100) NOT NULL, icon VARCHAR(100), orderno INT);
CREATE TABLE functionalities (
  id INT AUTO_INCREMENT PRIMARY KEY, moduleid INT NOT NULL, functionality VARCHAR(100) NOT NULL, label VARCHAR(100),
  routerlink VARCHAR(200), icon VARCHAR(100), parentid INT NOT NULL DEFAULT 0, orderno INT);
CREATE TABLE userrights (
  id INT AUTO_INCREMENT PRIMARY KEY, userid INT NOT NULL, moduleid INT NOT NULL, functionalityid INT NOT NULL,
  canview TINYINT(1) DEFAULT 0, cancreate TINYINT(1) DEFAULT 0, canedit TINYINT(1) DEFAULT 0, candelete TINYINT(1) DEFAULT 0,
  canprint TINYINT(1) DEFAULT 0, canemail TINYINT(1) DEFAULT 0, canimport TINYINT(1) DEFAULT 0, canexport TINYINT(1) DEFAULT 0,
  canconfirm TINYINT(1) DEFAULT 0, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, coid INT, boid INT);
CREATE TABLE errorlog (id INT AUTO_INCREMENT PRIMARY KEY, errormsg TEXT, methodname VARCHAR(200), userid VARCHAR(50), createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

INSERT INTO company (id, name) VALUES (1, 'GalsaTo');
INSERT INTO branch (id, coid, name) VALUES (1, 1, 'Head Office');
INSERT INTO financialyear (id, coid, name, fromdate, todate) VALUES (1, 1, '2026-27', '2026-04-01', '2027-03-31');
INSERT INTO users (id, username, password, name, coid, boid, fyid) VALUES (1, 'admin', 'admin123', 'Administrator', 1, 1, 1);
INSERT INTO modules (id, modulename, icon, orderno) VALUES (1, 'Masters', 'pi pi-database', 1);
INSERT INTO functionalities (id, moduleid, functionality, label, routerlink, icon, parentid, orderno) VALUES
  (1, 1, 'countrymaster', 'Country Master', '/masters/country', 'pi pi-globe', 0, 1),
  (2, 1, 'suppliermaster', 'Supplier Master', '/masters/supplier', 'pi pi-users', 0, 2),
  (3, 1, 'gstmaster', 'GST Master', '/masters/gst', 'pi pi-percentage', 0, 3);
INSERT INTO userrights (userid, moduleid, functionalityid, canview, cancreate, canedit, candelete, canprint, canemail, canimport, canexport, canconfirm, createdby, coid, boid)
  SELECT 1, f.moduleid, f.id, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 FROM functionalities f;

DELIMITER //

-- A date written yyyy-mm-dd[...] or dd/mm/yyyy, else NULL.
CREATE FUNCTION fn_todate(s VARCHAR(30)) RETURNS DATE DETERMINISTIC
BEGIN
  RETURN CASE WHEN s REGEXP '^[0-9]{4}-[0-9]{2}-[0-9]{2}' THEN STR_TO_DATE(LEFT(s, 10), '%Y-%m-%d')
              WHEN s REGEXP '^[0-9]{1,2}/[0-9]{1,2}/[0-9]{4}' THEN STR_TO_DATE(s, '%d/%m/%Y') END;
END //

CREATE PROCEDURE pr_saveerrormsg(errormsg TEXT, methodname VARCHAR(200), userid VARCHAR(50))
BEGIN
  INSERT INTO errorlog (errormsg, methodname, userid) VALUES (errormsg, methodname, userid);
END //

-- A right user name and password: the user, then the user's company, branch and financial year. A wrong one: one message.
CREATE PROCEDURE pr_ValidateLogin(UserName VARCHAR(100), Password VARCHAR(100))
BEGIN
  DECLARE v_userid INT;
  SELECT u.id INTO v_userid FROM users u WHERE u.username = UserName AND u.password = Password AND u.isactive = 1;
  IF v_userid IS NULL THEN
    SELECT 401 AS response, 'Invalid user name or password' AS message;
  ELSE
    SELECT u.id AS userid, u.username, u.name, u.email, u.coid, u.boid, u.fyid, u.useraccesstoken
      FROM users u WHERE u.id = v_userid;
    SELECT c.id AS coid, c.name AS company, b.id AS boid, b.name AS branch, f.id AS fyid, f.name AS financialyear, f.fromdate, f.todate
      FROM users u JOIN company c ON c.id = u.coid JOIN branch b ON b.id = u.boid JOIN financialyear f ON f.id = u.fyid
      WHERE u.id = v_userid;
  END IF;
END //

CREATE PROCEDURE pr_updateuseraccesstoken(userid BIGINT, token TEXT)
BEGIN
  UPDATE users u SET u.useraccesstoken = token WHERE u.id = userid;
  SELECT userid AS userid, ROW_COUNT() AS updated;
END //

CREATE PROCEDURE pr_checkusertoken(userid BIGINT, token TEXT)
BEGIN
  SELECT IF(EXISTS (SELECT 1 FROM users u WHERE u.id = userid AND u.useraccesstoken = token AND u.isactive = 1), 200, 401) AS response;
END //

CREATE PROCEDURE pr_changeLoginpassword(UserName VARCHAR(100), Password VARCHAR(100), userid VARCHAR(20))
BEGIN
  UPDATE users u SET u.password = Password WHERE u.id = userid AND u.username = UserName;
  IF ROW_COUNT() = 1 THEN
    SELECT 200 AS response, 'Password changed successfully' AS message;
  ELSE
    SELECT 404 AS response, 'User not found' AS message;
  END IF;
END //

-- The modules (level 0) and the functionalities (level 1, parentid = moduleid) that the user may view.
CREATE PROCEDURE pr_getusermenus(userid INT)
BEGIN
  SELECT 0 AS functionalityid, m.id AS id, m.modulename AS functionality, m.modulename AS label, '' AS routerLink, m.icon,
         m.id AS moduleid, 0 AS `level`, 0 AS parentid, 1 AS canview, 0 AS cancreate, 0 AS canedit, 0 AS candelete, 0 AS canprint,
         0 AS canemail, 0 AS canimport, 0 AS canexport, 0 AS canconfirm, m.orderno
    FROM modules m
   WHERE EXISTS (SELECT 1 FROM userrights r WHERE r.moduleid = m.id AND r.userid = userid AND r.canview = 1)
  UNION ALL
  SELECT f.id, f.id, f.functionality, f.label, f.routerlink, f.icon, f.moduleid, 1, f.moduleid, r.canview, r.cancreate, r.canedit,
         r.candelete, r.canprint, r.canemail, r.canimport, r.canexport, r.canconfirm, f.orderno
    FROM functionalities f JOIN userrights r ON r.functionalityid = f.id AND r.userid = userid
   WHERE r.canview = 1
   ORDER BY `level`, orderno;
END //

-- The functionalities of one module that the user may view, those under one functionality when it is given.
CREATE PROCEDURE pr_getmodulereports(coid INT, boid INT, userid INT, moduleid INT, functionalityid VARCHAR(20))
BEGIN
  SELECT f.id AS functionalityid, f.id, f.functionality, f.label, f.routerlink AS routerLink, f.moduleid, 1 AS `level`,
         f.moduleid AS parentid, f.parentid AS functionalityparentid, f.orderno AS functionalityorderno
    FROM functionalities f JOIN userrights r ON r.functionalityid = f.id AND r.userid = userid AND r.canview = 1
   WHERE f.moduleid = moduleid AND (functionalityid IS NULL OR f.parentid = functionalityid)
     AND (coid IS NULL OR r.coid = coid) AND (boid IS NULL OR r.boid = boid)
   ORDER BY f.orderno;
END //

-- Every active supplier, for the screens that pick one.
CREATE PROCEDURE pr_getSupplierSpAll(coid INT, boid INT)
BEGIN
  SELECT p.id, p.vendorcode, p.name, p.gstin, p.city, p.newcity, p.categoryid
    FROM db_masters.party p
   WHERE p.partytype = 'S' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid)
   ORDER BY p.name;
END //

DELIMITER ;
