-- db_masters: the master tables and their procedures.

CREATE TABLE country (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE party (
  id INT AUTO_INCREMENT PRIMARY KEY, partytype CHAR(1) NOT NULL, coid INT, boid INT, title VARCHAR(20), vendorcode VARCHAR(50),
  name VARCHAR(200) NOT NULL, categoryid INT, segmentid INT, gstin VARCHAR(20), pan VARCHAR(20), address1 VARCHAR(300), address2 VARCHAR(300),
  zone INT, area INT, region INT, city INT, state INT, country INT, newcity VARCHAR(100), newcountry VARCHAR(100), newstate VARCHAR(100),
  pin VARCHAR(20), mobile_number VARCHAR(50), phone_number VARCHAR(50), fax VARCHAR(50), email VARCHAR(200), website VARCHAR(200),
  tds_applicable TINYINT(1), tds_rate DECIMAL(9,2), tcs_applicable TINYINT(1), tcs_rate DECIMAL(9,2), vat_number VARCHAR(50), vat_date DATE,
  excise_regn_number VARCHAR(50), excise_commissionerate VARCHAR(100), excise_division VARCHAR(100), excise_range VARCHAR(100),
  isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME,
  deactivatedby INT, deactivatedon DATETIME, credit_days INT, credit_limit DECIMAL(18,2), currency_preference INT, openingbal DECIMAL(18,2),
  eximcode VARCHAR(50), iecno VARCHAR(50), isdealer TINYINT(1), associateacid INT, parentid INT, paymenttermid INT, mktguserid INT,
  territoryid INT, fyid INT);
CREATE TABLE party_contacts (
  id INT AUTO_INCREMENT PRIMARY KEY, partyid INT NOT NULL, name VARCHAR(200), mobile VARCHAR(50), phone VARCHAR(50), fax VARCHAR(50),
  email VARCHAR(200), position VARCHAR(100), isactive TINYINT(1) NOT NULL DEFAULT 1, department VARCHAR(100), designation VARCHAR(100));
CREATE TABLE party_banks (
  id INT AUTO_INCREMENT PRIMARY KEY, partyid INT NOT NULL, bankid INT, bankacno VARCHAR(50), branch VARCHAR(200), ifsc VARCHAR(20),
  isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE party_licenses (
  id INT AUTO_INCREMENT PRIMARY KEY, partyid INT NOT NULL, licensetype VARCHAR(100), licenseno VARCHAR(100), validtill DATE,
  authentication VARCHAR(200), isactive TINYINT(1) NOT NULL DEFAULT 1);
-- employees (rows of employeedtl); the HR module owns it, payroll and the other modules read it
CREATE TABLE employee (
  id INT AUTO_INCREMENT PRIMARY KEY,
  coid INT, boid INT, empno VARCHAR(200), empname VARCHAR(200), designationid INT, current_address1 VARCHAR(200),
  current_address2 VARCHAR(200), current_state INT, current_city INT, current_country INT, permanent_address1 VARCHAR(200), permanent_address2 VARCHAR(200),
  permanent_state INT, permanent_city INT, permanent_country INT, religion INT, deptid INT, genderid INT,
  aadharno VARCHAR(200), nameinaadhar VARCHAR(200), nameinbank VARCHAR(200), mobile_no VARCHAR(200), other_phone VARCHAR(200), dob DATE,
  doj DATE, marital_statusid INT, esiflag TINYINT(1), esino VARCHAR(200), pfflag TINYINT(1), pfno VARCHAR(200),
  pfrate DECIMAL(9,2), fpfrate DECIMAL(9,2), uan VARCHAR(200), pfjoiningdate DATE, esijoiningdate DATE, domicile VARCHAR(200),
  citizen_of VARCHAR(200), esidispensaryid INT, voterid VARCHAR(200), passportno VARCHAR(200), passportissuedat VARCHAR(200), passportvalidupto DATE,
  divinglicense_no VARCHAR(200), issuedat VARCHAR(200), validupto DATE, bankid INT, bankacno VARCHAR(200), bankbranch VARCHAR(200),
  bankifsc VARCHAR(200), sports_ncc_info VARCHAR(200), civildefenceinfo VARCHAR(200), csrinfo VARCHAR(200), biometric_code VARCHAR(200), createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, deactivatedby INT, deactivatedon DATETIME, source INT,
  referral_remarks VARCHAR(200), email VARCHAR(200), father_husbandname VARCHAR(200), mothername VARCHAR(200), probperiod INT, noticeperiod INT,
  confirmedon DATE, statusid INT, appraisalduedate DATE, pan VARCHAR(200), dol DATE, reasonofdol VARCHAR(200),
  emptype INT, activelwf TINYINT(1), verticalid INT, accountid INT, shiftid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
-- departments, which users, employees, indents, requisitions and issues name; no job saves them
CREATE TABLE department (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE suppliercategory (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT);

INSERT INTO department (id, name, coid, boid) VALUES (1, 'Administration', 1, 1), (2, 'Human Resources', 1, 1), (3, 'Stores', 1, 1),
  (4, 'Production', 1, 1), (5, 'Maintenance', 1, 1);
INSERT INTO suppliercategory (id, name, coid, boid) VALUES (1, 'Raw Material', 1, 1), (2, 'Services', 1, 1);

DELIMITER //

CREATE PROCEDURE pr_savecountrymaster(statementtype VARCHAR(20), userid INT, coid INT, boid INT, name VARCHAR(100))
BEGIN
  IF statementtype <> 'Insert' THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF EXISTS (SELECT 1 FROM country c WHERE c.name = name AND c.coid <=> coid) THEN
    SELECT 0 AS id, 'Country already exists' AS message;
  ELSE
    INSERT INTO country (name, coid, boid, createdby) VALUES (name, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
END //

-- The country whose id is given, or a page of them sorted by sort/sortorder; then the total count.
CREATE PROCEDURE pr_getAllCountryList(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), id INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id, c.name, c.coid, c.boid, c.createdby, c.createdon
    FROM country c
   WHERE (IFNULL(id, 0) = 0 OR c.id = id) AND (IFNULL(coid, 0) = 0 OR c.coid = coid)
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', c.name, LPAD(c.id, 10, '0')), NULL) DESC,
            IF(sort = 'name', c.name, LPAD(c.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of the GST rates, then the total count.
CREATE PROCEDURE pr_getGSTList(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS g.id AS gstid, g.description, g.code, g.igst, g.cgst, g.sgst, g.cess, g.remarks, g.coid, g.boid
    FROM db_mm.gstmaster g
   WHERE (IFNULL(coid, 0) = 0 OR g.coid = coid)
   ORDER BY IF(sortorder = 'desc', IF(sort = 'description', g.description, IF(sort = 'code', g.code, LPAD(g.id, 10, '0'))), NULL) DESC,
            IF(sort = 'description', g.description, IF(sort = 'code', g.code, LPAD(g.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of the HSN codes with their GST rate (codes LIKE search), then the total count.
CREATE PROCEDURE pr_gethsnList(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS hsnid, h.hsncode, h.gstid, g.description AS gst, g.igst, g.cgst, g.sgst, g.cess, h.cocnid, h.coid, h.boid
    FROM db_mm.hsnmaster h LEFT JOIN db_mm.gstmaster g ON g.id = h.gstid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid)
     AND (IFNULL(search, '') = '' OR h.hsncode LIKE CONCAT('%', search, '%') OR g.description LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'hsncode', h.hsncode, IF(sort = 'gst', g.description, LPAD(h.id, 10, '0'))), NULL) DESC,
            IF(sort = 'hsncode', h.hsncode, IF(sort = 'gst', g.description, LPAD(h.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of the suppliers (or the one whose supplierid is given; name, code, GSTIN or city LIKE search), then the total count.
CREATE PROCEDURE pr_getAllSupliersList(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200), supplierid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.vendorcode, p.name, p.categoryid, c.name AS category, p.gstin, p.pan, p.address1, p.city, p.newcity, p.state, p.pin,
         p.mobile_number, p.email, p.isactive, p.coid, p.boid
    FROM party p LEFT JOIN suppliercategory c ON c.id = p.categoryid
   WHERE p.partytype = 'S' AND (IFNULL(coid, 0) = 0 OR p.coid = coid) AND (IFNULL(supplierid, 0) = 0 OR p.id = supplierid)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR p.vendorcode LIKE CONCAT('%', search, '%')
          OR p.gstin LIKE CONCAT('%', search, '%') OR p.newcity LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', p.name, IF(sort = 'vendorcode', p.vendorcode, LPAD(p.id, 10, '0'))), NULL) DESC,
            IF(sort = 'name', p.name, IF(sort = 'vendorcode', p.vendorcode, LPAD(p.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The supplier, then its contacts, banks and licences.
CREATE PROCEDURE pr_getSuplierData(coid INT, boid INT, supplierid INT)
BEGIN
  SELECT p.id, p.coid, p.boid, p.title, p.vendorcode, p.name, p.categoryid, p.segmentid, p.gstin AS gsTin, p.pan, p.address1, p.address2,
         p.zone, p.area, p.region, p.city, p.state, p.country, p.newcity AS newCity, p.newcountry AS newCountry, p.newstate AS newState,
         p.pin, p.mobile_number, p.phone_number, p.fax, p.email, p.website, p.tds_applicable, p.tds_rate, p.tcs_applicable, p.tcs_rate,
         p.vat_number, p.vat_date, p.excise_regn_number, p.excise_commissionerate, p.excise_division, p.excise_range, p.isactive,
         p.createdby, p.createdon, p.modifiedby, p.modifiedon, p.deactivatedby, p.deactivatedon, p.credit_days, p.credit_limit,
         p.currency_preference, p.openingbal, p.eximcode, p.iecno, p.isdealer AS Isdealer, p.associateacid, p.parentid, p.paymenttermid,
         p.mktguserid, p.territoryid
    FROM party p WHERE p.id = supplierid AND p.partytype = 'S';
  SELECT c.id, c.name, c.mobile, c.phone, c.fax, c.email, c.position, c.isactive, c.department, c.designation
    FROM party_contacts c JOIN party p ON p.id = c.partyid AND p.partytype = 'S' WHERE c.partyid = supplierid;
  SELECT b.id, b.bankid, b.bankacno, b.branch, b.ifsc, b.isactive
    FROM party_banks b JOIN party p ON p.id = b.partyid AND p.partytype = 'S' WHERE b.partyid = supplierid;
  SELECT l.id, l.licensetype, l.licenseno, l.validtill, l.authentication, l.isactive
    FROM party_licenses l JOIN party p ON p.id = l.partyid AND p.partytype = 'S' WHERE l.partyid = supplierid;
END //

CREATE PROCEDURE pr_getAllSupliersCategoryList(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id, c.name, c.coid, c.boid FROM suppliercategory c
   WHERE IFNULL(coid, 0) = 0 OR c.coid = coid
   ORDER BY IF(sort = 'name', c.name, LPAD(c.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A party of type ptype (S supplier, C customer, P prospect): statementtype Insert adds it (the one row of party_tvp) with its
-- contacts, banks and licences; Update changes the party of that type that the row's id names and replaces them.
CREATE PROCEDURE pr_saveparty(ptype CHAR(1), statementtype VARCHAR(20), userid INT, party_tvp LONGTEXT, party_contacts_tvp LONGTEXT,
                                 party_bank_tvp LONGTEXT, party_license_tvp LONGTEXT, fyid INT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_cparty AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, j.title, j.vendorcode, j.name,
           NULLIF(j.categoryid, '') AS categoryid, NULLIF(j.segmentid, '') AS segmentid, j.gstin, j.pan, j.address1, j.address2,
           NULLIF(j.zone, '') AS zone, NULLIF(j.area, '') AS area, NULLIF(j.region, '') AS region, NULLIF(j.city, '') AS city,
           NULLIF(j.state, '') AS state, NULLIF(j.country, '') AS country, j.newcity, j.newcountry, j.newstate, j.pin, j.mobile_number,
           j.phone_number, j.fax, j.email, j.website, j.tds_applicable IN ('1', 'true') AS tds_applicable, NULLIF(j.tds_rate, '') AS tds_rate,
           j.tcs_applicable IN ('1', 'true') AS tcs_applicable, NULLIF(j.tcs_rate, '') AS tcs_rate, j.vat_number,
           db_general.fn_todate(j.vat_date) AS vat_date, j.excise_regn_number, j.excise_commissionerate, j.excise_division, j.excise_range,
           IFNULL(j.isactive, '1') IN ('1', 'true') AS isactive, NULLIF(j.credit_days, '') AS credit_days,
           NULLIF(j.credit_limit, '') AS credit_limit, NULLIF(j.currency_preference, '') AS currency_preference,
           NULLIF(j.openingbal, '') AS openingbal, j.eximcode, j.iecno, j.isdealer IN ('1', 'true') AS isdealer,
           NULLIF(j.associateacid, '') AS associateacid, NULLIF(j.parentid, '') AS parentid, NULLIF(j.paymenttermid, '') AS paymenttermid,
           NULLIF(j.mktguserid, '') AS mktguserid, NULLIF(j.territoryid, '') AS territoryid
      FROM JSON_TABLE(party_tvp, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', title VARCHAR(20) PATH '$.title',
             vendorcode VARCHAR(50) PATH '$.vendorcode', name VARCHAR(200) PATH '$.name', categoryid VARCHAR(20) PATH '$.categoryid',
             segmentid VARCHAR(20) PATH '$.segmentid', gstin VARCHAR(20) PATH '$.gsTin', pan VARCHAR(20) PATH '$.pan',
             address1 VARCHAR(300) PATH '$.address1', address2 VARCHAR(300) PATH '$.address2', zone VARCHAR(20) PATH '$.zone',
             area VARCHAR(20) PATH '$.area', region VARCHAR(20) PATH '$.region', city VARCHAR(20) PATH '$.city',
             state VARCHAR(20) PATH '$.state', country VARCHAR(20) PATH '$.country', newcity VARCHAR(100) PATH '$.newCity',
             newcountry VARCHAR(100) PATH '$.newCountry', newstate VARCHAR(100) PATH '$.newState', pin VARCHAR(20) PATH '$.pin',
             mobile_number VARCHAR(50) PATH '$.mobile_number', phone_number VARCHAR(50) PATH '$.phone_number', fax VARCHAR(50) PATH '$.fax',
             email VARCHAR(200) PATH '$.email', website VARCHAR(200) PATH '$.website', tds_applicable VARCHAR(10) PATH '$.tds_applicable',
             tds_rate VARCHAR(20) PATH '$.tds_rate', tcs_applicable VARCHAR(10) PATH '$.tcs_applicable', tcs_rate VARCHAR(20) PATH '$.tcs_rate',
             vat_number VARCHAR(50) PATH '$.vat_number', vat_date VARCHAR(30) PATH '$.vat_date',
             excise_regn_number VARCHAR(50) PATH '$.excise_regn_number', excise_commissionerate VARCHAR(100) PATH '$.excise_commissionerate',
             excise_division VARCHAR(100) PATH '$.excise_division', excise_range VARCHAR(100) PATH '$.excise_range',
             isactive VARCHAR(10) PATH '$.isactive', credit_days VARCHAR(20) PATH '$.credit_days', credit_limit VARCHAR(20) PATH '$.credit_limit',
             currency_preference VARCHAR(20) PATH '$.currency_preference', openingbal VARCHAR(20) PATH '$.openingbal',
             eximcode VARCHAR(50) PATH '$.eximcode', iecno VARCHAR(50) PATH '$.iecno', isdealer VARCHAR(10) PATH '$.Isdealer',
             associateacid VARCHAR(20) PATH '$.associateacid', parentid VARCHAR(20) PATH '$.parentid',
             paymenttermid VARCHAR(20) PATH '$.paymenttermid', mktguserid VARCHAR(20) PATH '$.mktguserid',
             territoryid VARCHAR(20) PATH '$.territoryid')) j;
  SELECT t.id INTO v_id FROM tmp_cparty t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_cparty t WHERE IFNULL(t.name, '') <> '') <> 1 THEN
    SELECT 0 AS id, CONCAT('One ', CASE ptype WHEN 'S' THEN 'supplier' WHEN 'C' THEN 'customer' ELSE 'prospect' END, ' with a name is required') AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM party p WHERE p.id = v_id AND p.partytype = ptype) THEN
    SELECT 0 AS id, CONCAT(CASE ptype WHEN 'S' THEN 'Supplier' WHEN 'C' THEN 'Customer' ELSE 'Prospect' END, ' not found') AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO party (partytype, name, createdby, fyid) SELECT ptype, t.name, userid, fyid FROM tmp_cparty t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE party p SET p.modifiedby = userid, p.modifiedon = NOW() WHERE p.id = v_id;
    END IF;
    UPDATE party p JOIN tmp_cparty t
       SET p.coid = t.coid, p.boid = t.boid, p.title = t.title, p.vendorcode = t.vendorcode, p.name = t.name, p.categoryid = t.categoryid,
           p.segmentid = t.segmentid, p.gstin = t.gstin, p.pan = t.pan, p.address1 = t.address1, p.address2 = t.address2, p.zone = t.zone,
           p.area = t.area, p.region = t.region, p.city = t.city, p.state = t.state, p.country = t.country, p.newcity = t.newcity,
           p.newcountry = t.newcountry, p.newstate = t.newstate, p.pin = t.pin, p.mobile_number = t.mobile_number,
           p.phone_number = t.phone_number, p.fax = t.fax, p.email = t.email, p.website = t.website, p.tds_applicable = t.tds_applicable,
           p.tds_rate = t.tds_rate, p.tcs_applicable = t.tcs_applicable, p.tcs_rate = t.tcs_rate, p.vat_number = t.vat_number,
           p.vat_date = t.vat_date, p.excise_regn_number = t.excise_regn_number, p.excise_commissionerate = t.excise_commissionerate,
           p.excise_division = t.excise_division, p.excise_range = t.excise_range, p.isactive = t.isactive, p.credit_days = t.credit_days,
           p.credit_limit = t.credit_limit, p.currency_preference = t.currency_preference, p.openingbal = t.openingbal,
           p.eximcode = t.eximcode, p.iecno = t.iecno, p.isdealer = t.isdealer, p.associateacid = t.associateacid, p.parentid = t.parentid,
           p.paymenttermid = t.paymenttermid, p.mktguserid = t.mktguserid, p.territoryid = t.territoryid
     WHERE p.id = v_id;
    DELETE c FROM party_contacts c WHERE c.partyid = v_id;
    DELETE b FROM party_banks b WHERE b.partyid = v_id;
    DELETE l FROM party_licenses l WHERE l.partyid = v_id;
    INSERT INTO party_contacts (partyid, name, mobile, phone, fax, email, position, isactive, department, designation)
      SELECT v_id, j.name, j.mobile, j.phone, j.fax, j.email, j.position, IFNULL(j.isactive, '1') IN ('1', 'true'), j.department, j.designation
        FROM JSON_TABLE(IFNULL(party_contacts_tvp, '[]'), '$[*]' COLUMNS(
               name VARCHAR(200) PATH '$.name', mobile VARCHAR(50) PATH '$.mobile', phone VARCHAR(50) PATH '$.phone', fax VARCHAR(50) PATH '$.fax',
               email VARCHAR(200) PATH '$.email', position VARCHAR(100) PATH '$.position', isactive VARCHAR(10) PATH '$.isactive',
               department VARCHAR(100) PATH '$.department', designation VARCHAR(100) PATH '$.designation')) j;
    INSERT INTO party_banks (partyid, bankid, bankacno, branch, ifsc, isactive)
      SELECT v_id, NULLIF(j.bankid, ''), j.bankacno, j.branch, j.ifsc, IFNULL(j.isactive, '1') IN ('1', 'true')
        FROM JSON_TABLE(IFNULL(party_bank_tvp, '[]'), '$[*]' COLUMNS(
               bankid VARCHAR(20) PATH '$.bankid', bankacno VARCHAR(50) PATH '$.bankacno', branch VARCHAR(200) PATH '$.branch',
               ifsc VARCHAR(20) PATH '$.ifsc', isactive VARCHAR(10) PATH '$.isactive')) j;
    INSERT INTO party_licenses (partyid, licensetype, licenseno, validtill, authentication, isactive)
      SELECT v_id, j.licensetype, j.licenseno, db_general.fn_todate(j.validtill), j.authentication, IFNULL(j.isactive, '1') IN ('1', 'true')
        FROM JSON_TABLE(IFNULL(party_license_tvp, '[]'), '$[*]' COLUMNS(
               licensetype VARCHAR(100) PATH '$.licensetype', licenseno VARCHAR(100) PATH '$.licenseno', validtill VARCHAR(30) PATH '$.validtill',
               authentication VARCHAR(200) PATH '$.authentication', isactive VARCHAR(10) PATH '$.isactive')) j;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_cparty;
END //

CREATE PROCEDURE pr_savesupplier(statementtype VARCHAR(20), userid INT, party_tvp LONGTEXT, party_contacts_tvp LONGTEXT,
                                 party_bank_tvp LONGTEXT, party_license_tvp LONGTEXT, fyid INT)
BEGIN
  CALL pr_saveparty('S', statementtype, userid, party_tvp, party_contacts_tvp, party_bank_tvp, party_license_tvp, fyid);
END //

DELIMITER ;
