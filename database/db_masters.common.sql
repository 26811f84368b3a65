-- db_masters, common masters: the geography and reference look-ups, the generic master tables that
-- db_general's single/double-column procedures fill (their columns in db_general.columnproperties), make, model and status.

-- no job saves states, banks, currencies, business segments or advance and purchase-voucher categories: seeded below
CREATE TABLE state (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, code VARCHAR(10), countryid INT);
CREATE TABLE bank (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE currency (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, code VARCHAR(10), symbol VARCHAR(10));
CREATE TABLE businesssegment (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE advancetype (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL);
CREATE TABLE purchasevouchercategory (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL);
-- single-column masters (savesinglecolumnmasters, type = table name)
CREATE TABLE zone (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, isactive TINYINT(1) NOT NULL DEFAULT 1, dated DATE,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE make LIKE zone;
CREATE TABLE managementgroup LIKE zone;
-- double-column master (savedoublecolumnmasters)
CREATE TABLE paymentterm (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, description VARCHAR(200), dated DATE,
  isactive TINYINT(1) NOT NULL DEFAULT 1, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
-- masters with filters (savedoublecolumnmastersdata: filterid1..3 name the rows they belong to)
CREATE TABLE region (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, code VARCHAR(50), zoneid INT, countryid INT, dated DATE,
  isactive TINYINT(1) NOT NULL DEFAULT 1, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE area (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, code VARCHAR(50), zoneid INT, regionid INT, dated DATE,
  isactive TINYINT(1) NOT NULL DEFAULT 1, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE city (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, code VARCHAR(50), countryid INT, stateid INT, dated DATE,
  isactive TINYINT(1) NOT NULL DEFAULT 1, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE model (id INT AUTO_INCREMENT PRIMARY KEY, makeid INT NOT NULL, model VARCHAR(200) NOT NULL, coid INT, boid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
-- statuses; status is the kind of document they belong to (getAllStatusList's type)
CREATE TABLE status (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, colorcode VARCHAR(20), status VARCHAR(20), coid INT, boid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);

INSERT INTO country (name, coid, boid) SELECT 'India', 1, 1 WHERE NOT EXISTS (SELECT 1 FROM country c WHERE c.name = 'India');
INSERT INTO state (name, code, countryid) SELECT s.name, s.code, c.id FROM country c
  JOIN (SELECT 'Maharashtra' AS name, '27' AS code UNION ALL SELECT 'Gujarat', '24' UNION ALL SELECT 'Karnataka', '29'
        UNION ALL SELECT 'Tamil Nadu', '33' UNION ALL SELECT 'Delhi', '07') s WHERE c.name = 'India';
INSERT INTO bank (name) VALUES ('State Bank of India'), ('ICICI Bank'), ('HDFC Bank'), ('Axis Bank');
INSERT INTO currency (name, code, symbol) VALUES ('Indian Rupee', 'INR', '₹'), ('US Dollar', 'USD', '$'), ('Euro', 'EUR', '€');
INSERT INTO businesssegment (name) VALUES ('Industrial'), ('Government'), ('Export'), ('Dealer');
INSERT INTO advancetype (name) VALUES ('Salary Advance'), ('Loan'), ('Travel Advance');
INSERT INTO purchasevouchercategory (name) VALUES ('Goods'), ('Services'), ('Capital Goods');

DELIMITER //

-- A page of the countries, then the total count.
CREATE PROCEDURE pr_getAllCountry(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id, c.name FROM country c
   WHERE IFNULL(coid, 0) = 0 OR c.coid = coid
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', c.name, LPAD(c.id, 10, '0')), NULL) DESC, IF(sort = 'name', c.name, LPAD(c.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of the states (of Countryid when it is given), then the total count.
CREATE PROCEDURE pr_getStateList(coid INT, boid INT, PageNumber INT, PageSize INT, Countryid INT, sort VARCHAR(50), sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS s.id, s.name, s.code, s.countryid, c.name AS country
    FROM state s LEFT JOIN country c ON c.id = s.countryid
   WHERE IFNULL(Countryid, 0) = 0 OR s.countryid = Countryid
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', s.name, LPAD(s.id, 10, '0')), NULL) DESC, IF(sort = 'name', s.name, LPAD(s.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getZoneList(coid INT, boid INT)
BEGIN
  SELECT z.id, z.name FROM zone z WHERE z.isactive = 1 AND (IFNULL(coid, 0) = 0 OR z.coid = coid) ORDER BY z.name;
END //

CREATE PROCEDURE pr_getRegionList(coid INT, boid INT, Countryid INT, Zoneid INT)
BEGIN
  SELECT r.id, r.name, r.code, r.zoneid, r.countryid FROM region r
   WHERE r.isactive = 1 AND (IFNULL(coid, 0) = 0 OR r.coid = coid)
     AND (IFNULL(Countryid, 0) = 0 OR r.countryid = Countryid) AND (IFNULL(Zoneid, 0) = 0 OR r.zoneid = Zoneid)
   ORDER BY r.name;
END //

CREATE PROCEDURE pr_getAreaList(coid INT, boid INT, zoneid INT, regionid INT)
BEGIN
  SELECT a.id, a.name, a.code, a.zoneid, a.regionid FROM area a
   WHERE a.isactive = 1 AND (IFNULL(coid, 0) = 0 OR a.coid = coid)
     AND (IFNULL(zoneid, 0) = 0 OR a.zoneid = zoneid) AND (IFNULL(regionid, 0) = 0 OR a.regionid = regionid)
   ORDER BY a.name;
END //

CREATE PROCEDURE pr_getAllBank(coid INT, boid INT)
BEGIN
  SELECT b.id, b.name FROM bank b WHERE b.isactive = 1 ORDER BY b.name;
END //

CREATE PROCEDURE pr_getAllCity(coid INT, boid INT, countryid VARCHAR(20), stateid VARCHAR(20))
BEGIN
  SELECT c.id, c.name, c.code, c.countryid, c.stateid, s.name AS state FROM city c LEFT JOIN state s ON s.id = c.stateid
   WHERE c.isactive = 1 AND (IFNULL(coid, 0) = 0 OR c.coid = coid)
     AND (IFNULL(countryid, '') IN ('', '0') OR c.countryid = countryid) AND (IFNULL(stateid, '') IN ('', '0') OR c.stateid = stateid)
   ORDER BY c.name;
END //

CREATE PROCEDURE pr_getAllCurrencies(coid INT, boid INT)
BEGIN
  SELECT c.id, c.name, c.code, c.symbol FROM currency c ORDER BY c.id;
END //

CREATE PROCEDURE pr_getbusinesssegment(coid INT, boid INT)
BEGIN
  SELECT b.id, b.name FROM businesssegment b WHERE b.isactive = 1 ORDER BY b.name;
END //

CREATE PROCEDURE pr_getAdvanceType(accesstoken VARCHAR(500))
BEGIN
  SELECT a.id, a.name FROM advancetype a ORDER BY a.id;
END //

CREATE PROCEDURE pr_PurchaseVoucherCategory(accesstoken VARCHAR(500))
BEGIN
  SELECT p.id, p.name FROM purchasevouchercategory p ORDER BY p.id;
END //

-- statementtype Insert adds a model of makeid; Update changes model id; Delete removes it.
CREATE PROCEDURE pr_savemodel(statementtype VARCHAR(20), coid INT, boid INT, makeid INT, model VARCHAR(200), id INT, userid INT)
BEGIN
  IF statementtype <> 'Delete' AND (IFNULL(model, '') = '' OR NOT EXISTS (SELECT 1 FROM make k WHERE k.id = makeid)) THEN
    SELECT 0 AS id, 'A make and a model name are required' AS message;
  ELSEIF statementtype <> 'Delete' AND EXISTS (SELECT 1 FROM model m WHERE m.makeid = makeid AND m.model = model AND m.id <> IFNULL(id, 0)) THEN
    SELECT 0 AS id, 'Model already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO model (makeid, model, coid, boid, createdby) VALUES (makeid, model, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM model m WHERE m.id = id) THEN
    UPDATE model m SET m.makeid = makeid, m.model = model, m.modifiedby = userid, m.modifiedon = NOW() WHERE m.id = id;
    SELECT id AS id, 'Updated successfully' AS message;
  ELSEIF statementtype = 'Delete' AND EXISTS (SELECT 1 FROM model m WHERE m.id = id) THEN
    DELETE m FROM model m WHERE m.id = id;
    SELECT id AS id, 'Deleted successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  END IF;
END //

-- A page of the models with their make, then the total count.
CREATE PROCEDURE pr_getModel(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS m.id, m.makeid, k.name AS make, m.model, m.coid, m.boid
    FROM model m LEFT JOIN make k ON k.id = m.makeid
   WHERE IFNULL(coid, 0) = 0 OR m.coid = coid
   ORDER BY IF(sort = 'model', m.model, IF(sort = 'make', k.name, LPAD(m.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of the makes (saved by savesinglecolumnmasters, type make), then the total count.
CREATE PROCEDURE pr_getmake(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS k.id, k.name AS make, k.isactive FROM make k
   WHERE IFNULL(coid, 0) = 0 OR k.coid = coid
   ORDER BY IF(sort = 'make', k.name, LPAD(k.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The active makes, then every model with its make.
CREATE PROCEDURE pr_Getcommonapiformakeandmodel(coid INT, boid INT, fyid INT)
BEGIN
  SELECT k.id, k.name AS make FROM make k WHERE k.isactive = 1 AND (IFNULL(coid, 0) = 0 OR k.coid = coid) ORDER BY k.name;
  SELECT m.id, m.model, m.makeid, k.name AS make FROM model m JOIN make k ON k.id = m.makeid
   WHERE IFNULL(coid, 0) = 0 OR m.coid = coid ORDER BY k.name, m.model;
END //

-- statementtype Insert adds a status (status = the kind of document); Update changes status id.
CREATE PROCEDURE pr_savestatus(statementtype VARCHAR(20), coid INT, boid INT, colorcode VARCHAR(20), name VARCHAR(100), status VARCHAR(20),
                               id INT, userid INT)
BEGIN
  IF IFNULL(name, '') = '' THEN
    SELECT 0 AS id, 'Name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM status s WHERE s.name = name AND s.status <=> status AND s.coid <=> coid AND s.id <> IFNULL(id, 0)) THEN
    SELECT 0 AS id, 'Status already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO status (name, colorcode, status, coid, boid, createdby) VALUES (name, colorcode, status, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM status s WHERE s.id = id) THEN
    UPDATE status s SET s.name = name, s.colorcode = colorcode, s.status = status, s.modifiedby = userid, s.modifiedon = NOW() WHERE s.id = id;
    SELECT id AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  END IF;
END //

CREATE PROCEDURE pr_getstatusdata(coid INT, boid INT, id INT)
BEGIN
  SELECT s.id, s.name, s.colorcode, s.status, s.coid, s.boid FROM status s WHERE s.id = id;
END //

DELIMITER ;
