-- db_masters, customers and prospects: rows of party with partytype 'C' (customer) or 'P' (prospect); customer categories
-- and customer calls (follow-ups); their procedures.

CREATE TABLE customercategory (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT);
CREATE TABLE customercalling (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, userid INT, customerid INT NOT NULL, dated DATE, contactpersonid INT,
  contactpersonname VARCHAR(200), discussion VARCHAR(2000), nextfollowupdt DATE, projectionvalue DECIMAL(18,2), projectiondt DATE,
  itemcategoryid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE customercallingdtl (
  id INT AUTO_INCREMENT PRIMARY KEY, callingid INT NOT NULL, customerid INT, dated DATE, itemcategoryid INT, projectionvalue DECIMAL(18,2), projectiondt DATE);

-- no job saves customer categories; the customer screen lists them
INSERT INTO customercategory (id, name, coid, boid) VALUES (1, 'OEM', 1, 1), (2, 'Dealer', 1, 1), (3, 'End User', 1, 1);

DELIMITER //

-- pr_savesupplier's work for customers (ptype 'C') and prospects ('P'): statementtype Insert adds the party (the one row of party_tvp)
-- with its contacts, banks and licences; Update changes the party of that type that the row's id names and replaces them.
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
    SELECT 0 AS id, CONCAT('One ', IF(ptype = 'C', 'customer', 'prospect'), ' with a name is required') AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM party p WHERE p.id = v_id AND p.partytype = ptype) THEN
    SELECT 0 AS id, CONCAT(IF(ptype = 'C', 'Customer', 'Prospect'), ' not found') AS message;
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

CREATE PROCEDURE pr_savecustomer(statementtype VARCHAR(20), userid INT, party_tvp LONGTEXT, party_contacts_tvp LONGTEXT,
                                 party_bank_tvp LONGTEXT, party_license_tvp LONGTEXT, fyid INT)
BEGIN
  CALL pr_saveparty('C', statementtype, userid, party_tvp, party_contacts_tvp, party_bank_tvp, party_license_tvp, fyid);
END //

CREATE PROCEDURE pr_saveprospectcustomer(statementtype VARCHAR(20), userid INT, party_tvp LONGTEXT, party_contacts_tvp LONGTEXT,
                                         party_bank_tvp LONGTEXT, party_license_tvp LONGTEXT, fyid INT)
BEGIN
  CALL pr_saveparty('P', statementtype, userid, party_tvp, party_contacts_tvp, party_bank_tvp, party_license_tvp, fyid);
END //

-- The prospect custid becomes a customer (the same party row, now of type 'C').
CREATE PROCEDURE pr_saveprospetoctcustomer(fyid INT, userid INT, custid BIGINT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM party p WHERE p.id = custid AND p.partytype = 'P') THEN
    SELECT 0 AS id, 'Prospect not found' AS message;
  ELSE
    UPDATE party p SET p.partytype = 'C', p.modifiedby = userid, p.modifiedon = NOW() WHERE p.id = custid;
    SELECT custid AS id, 'Prospect converted to customer' AS message;
  END IF;
END //

-- The party custid of type ptype, then its contacts, banks and licences (the shape of pr_getSuplierData).
CREATE PROCEDURE pr_getpartydata(ptype CHAR(1), custid BIGINT)
BEGIN
  SELECT p.id, p.coid, p.boid, p.title, p.vendorcode, p.name, p.categoryid, c.name AS category, p.segmentid, p.gstin AS gsTin, p.pan,
         p.address1, p.address2, p.zone, p.area, p.region, p.city, p.state, p.country, p.newcity AS newCity, p.newcountry AS newCountry,
         p.newstate AS newState, p.pin, p.mobile_number, p.phone_number, p.fax, p.email, p.website, p.tds_applicable, p.tds_rate,
         p.tcs_applicable, p.tcs_rate, p.vat_number, p.vat_date, p.excise_regn_number, p.excise_commissionerate, p.excise_division,
         p.excise_range, p.isactive, p.createdby, p.createdon, p.modifiedby, p.modifiedon, p.deactivatedby, p.deactivatedon, p.credit_days,
         p.credit_limit, p.currency_preference, p.openingbal, p.eximcode, p.iecno, p.isdealer AS Isdealer, p.associateacid, p.parentid,
         p.paymenttermid, p.mktguserid, p.territoryid
    FROM party p LEFT JOIN customercategory c ON c.id = p.categoryid WHERE p.id = custid AND p.partytype = ptype;
  SELECT k.id, k.name, k.mobile, k.phone, k.fax, k.email, k.position, k.isactive, k.department, k.designation
    FROM party_contacts k JOIN party p ON p.id = k.partyid AND p.partytype = ptype WHERE k.partyid = custid;
  SELECT b.id, b.bankid, b.bankacno, b.branch, b.ifsc, b.isactive
    FROM party_banks b JOIN party p ON p.id = b.partyid AND p.partytype = ptype WHERE b.partyid = custid;
  SELECT l.id, l.licensetype, l.licenseno, l.validtill, l.authentication, l.isactive
    FROM party_licenses l JOIN party p ON p.id = l.partyid AND p.partytype = ptype WHERE l.partyid = custid;
END //

CREATE PROCEDURE pr_getcustomerData(coid INT, boid INT, custid INT)
BEGIN
  CALL pr_getpartydata('C', custid);
END //

CREATE PROCEDURE pr_getprospectcustomerData(coid INT, boid INT, custid BIGINT)
BEGIN
  CALL pr_getpartydata('P', custid);
END //

CREATE PROCEDURE pr_GetCustomerContactPersons(coid INT, boid INT, custid INT)
BEGIN
  SELECT k.id, k.name, k.mobile, k.phone, k.email, k.position, k.department, k.designation
    FROM party_contacts k WHERE k.partyid = custid AND k.isactive = 1 ORDER BY k.name;
END //

-- A page of the parties of type ptype (name, code, GSTIN, city, mobile or e-mail LIKE search; with showall 0 only those of the
-- marketing user userid; mktgexecid: only that marketing executive's); then the total count.
CREATE PROCEDURE pr_getpartylist(ptype CHAR(1), PageNumber INT, PageSize INT, coid INT, userid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                 search VARCHAR(200), showall INT, mktgexecid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.vendorcode, p.name, p.categoryid, c.name AS category, p.gstin, p.pan, p.address1, p.address2, p.city,
         p.newcity, p.state, p.newstate, p.pin, p.mobile_number, p.phone_number, p.email, p.mktguserid, p.territoryid, p.credit_days,
         p.credit_limit, p.isactive, p.coid, p.boid
    FROM party p LEFT JOIN customercategory c ON c.id = p.categoryid
   WHERE p.partytype = ptype AND (IFNULL(coid, 0) = 0 OR p.coid = coid)
     AND (IFNULL(showall, 1) <> 0 OR p.mktguserid = userid) AND (IFNULL(mktgexecid, 0) = 0 OR p.mktguserid = mktgexecid)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR p.vendorcode LIKE CONCAT('%', search, '%')
          OR p.gstin LIKE CONCAT('%', search, '%') OR p.newcity LIKE CONCAT('%', search, '%')
          OR p.mobile_number LIKE CONCAT('%', search, '%') OR p.email LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', p.name, IF(sort = 'vendorcode', p.vendorcode, LPAD(p.id, 10, '0'))), NULL) DESC,
            IF(sort = 'name', p.name, IF(sort = 'vendorcode', p.vendorcode, LPAD(p.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getAllCustomerList(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                       search VARCHAR(200), showall INT, mktgexecid INT)
BEGIN
  CALL pr_getpartylist('C', PageNumber, PageSize, coid, userid, sort, sortorder, search, showall, mktgexecid);
END //

-- The active customers (a dispatch goes only to those), paged like the customer list.
CREATE PROCEDURE pr_getAllCustomerListfordispatch(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, sort VARCHAR(50),
                                                  sortorder VARCHAR(10), search VARCHAR(200), showall INT, mktgexecid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.vendorcode, p.name, p.gstin, p.address1, p.address2, p.city, p.newcity, p.state, p.newstate, p.pin,
         p.mobile_number, p.email
    FROM party p
   WHERE p.partytype = 'C' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid)
     AND (IFNULL(showall, 1) <> 0 OR p.mktguserid = userid) AND (IFNULL(mktgexecid, 0) = 0 OR p.mktguserid = mktgexecid)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR p.vendorcode LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', p.name, LPAD(p.id, 10, '0')), NULL) DESC, IF(sort = 'name', p.name, LPAD(p.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getAllprospectList(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                       search VARCHAR(200))
BEGIN
  CALL pr_getpartylist('P', PageNumber, PageSize, coid, userid, sort, sortorder, search, 1, 0);
END //

CREATE PROCEDURE pr_getAllCustomerCategoryList(PageNumber INT, PageSize INT, sort VARCHAR(50), coid INT, boid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id, c.name, c.coid, c.boid FROM customercategory c
   WHERE IFNULL(coid, 0) = 0 OR c.coid = coid
   ORDER BY IF(sort = 'name', c.name, LPAD(c.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The customer's calls (one row of customercalling_tvp and its detail rows, the projections by item category).
CREATE PROCEDURE pr_savecustomercalling(userid INT, customercalling_tvp LONGTEXT, detailarrayData_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_call AS
    SELECT NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid, NULLIF(j.userid, '') AS userid,
           NULLIF(j.customerid, '') AS customerid, db_general.fn_todate(j.dated) AS dated, NULLIF(j.contactpersonid, '') AS contactpersonid,
           j.contactpersonname, j.discussion, db_general.fn_todate(j.nextfollowupdt) AS nextfollowupdt,
           NULLIF(j.projectionvalue, '') AS projectionvalue, db_general.fn_todate(j.projectiondt) AS projectiondt,
           NULLIF(j.itemcategoryid, '') AS itemcategoryid
      FROM JSON_TABLE(customercalling_tvp, '$[*]' COLUMNS(coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             fyid VARCHAR(20) PATH '$.fyid', userid VARCHAR(20) PATH '$.userid', customerid VARCHAR(20) PATH '$.customerid',
             dated VARCHAR(30) PATH '$.dated', contactpersonid VARCHAR(20) PATH '$.contactpersonid',
             contactpersonname VARCHAR(200) PATH '$.contactpersonname', discussion VARCHAR(2000) PATH '$.discussion',
             nextfollowupdt VARCHAR(30) PATH '$.nextfollowupdt', projectionvalue VARCHAR(30) PATH '$.projectionvalue',
             projectiondt VARCHAR(30) PATH '$.projectiondt', itemcategoryid VARCHAR(20) PATH '$.itemcategoryid')) j;
  IF (SELECT COUNT(*) FROM tmp_call) <> 1 OR EXISTS (SELECT 1 FROM tmp_call t LEFT JOIN party p ON p.id = t.customerid AND p.partytype IN ('C', 'P')
                                                      WHERE p.id IS NULL) THEN
    SELECT 0 AS id, 'One call to a customer that exists is required' AS message;
  ELSE
    INSERT INTO customercalling (coid, boid, fyid, userid, customerid, dated, contactpersonid, contactpersonname, discussion, nextfollowupdt,
                                 projectionvalue, projectiondt, itemcategoryid, createdby)
      SELECT t.coid, t.boid, t.fyid, IFNULL(t.userid, userid), t.customerid, IFNULL(t.dated, CURDATE()), t.contactpersonid, t.contactpersonname,
             t.discussion, t.nextfollowupdt, t.projectionvalue, t.projectiondt, t.itemcategoryid, userid
        FROM tmp_call t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO customercallingdtl (callingid, customerid, dated, itemcategoryid, projectionvalue, projectiondt)
      SELECT v_id, IFNULL(NULLIF(j.customerid, ''), (SELECT t.customerid FROM tmp_call t)), db_general.fn_todate(j.dated),
             NULLIF(j.itemcategoryid, ''), NULLIF(j.projectionvalue, ''), db_general.fn_todate(j.projectiondt)
        FROM JSON_TABLE(IFNULL(detailarrayData_tvp, '[]'), '$[*]' COLUMNS(customerid VARCHAR(20) PATH '$.customerid', dated VARCHAR(30) PATH '$.dated',
               itemcategoryid VARCHAR(20) PATH '$.itemcategoryid', projectionvalue VARCHAR(30) PATH '$.projectionvalue',
               projectiondt VARCHAR(30) PATH '$.projectiondt')) j;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_call;
END //

-- The customer's calls (on date, when given, as yyyy-mm-dd or dd/mm/yyyy), newest first, then their projections.
CREATE PROCEDURE pr_getcustomercallingData(coid INT, boid INT, custid INT, date VARCHAR(30))
BEGIN
  SELECT k.id, k.customerid, p.name AS customer, k.dated, k.contactpersonid, k.contactpersonname, k.discussion, k.nextfollowupdt,
         k.projectionvalue, k.projectiondt, k.itemcategoryid, c.name AS itemcategory, k.userid, u.name AS username
    FROM customercalling k JOIN party p ON p.id = k.customerid LEFT JOIN db_mm.itemcategory c ON c.id = k.itemcategoryid
         LEFT JOIN db_general.users u ON u.id = k.userid
   WHERE k.customerid = custid AND (IFNULL(date, '') = '' OR k.dated = db_general.fn_todate(date))
   ORDER BY k.dated DESC, k.id DESC;
  SELECT d.id, d.callingid, d.customerid, d.dated, d.itemcategoryid, c.name AS itemcategory, d.projectionvalue, d.projectiondt
    FROM customercallingdtl d JOIN customercalling k ON k.id = d.callingid LEFT JOIN db_mm.itemcategory c ON c.id = d.itemcategoryid
   WHERE k.customerid = custid AND (IFNULL(date, '') = '' OR k.dated = db_general.fn_todate(date))
   ORDER BY d.callingid DESC, d.id;
END //

-- The customer, then its calls of the year fyid (all years when 0), newest first.
CREATE PROCEDURE pr_getCustomerHistory(coid INT, boid INT, fyid INT, customerid INT)
BEGIN
  SELECT p.id, p.name, p.partytype, p.createdon, p.mktguserid, (SELECT COUNT(*) FROM customercalling k WHERE k.customerid = p.id) AS calls,
         (SELECT MAX(k.dated) FROM customercalling k WHERE k.customerid = p.id) AS lastcall,
         (SELECT MIN(k.nextfollowupdt) FROM customercalling k WHERE k.customerid = p.id AND k.nextfollowupdt >= CURDATE()) AS nextfollowup
    FROM party p WHERE p.id = customerid AND p.partytype IN ('C', 'P');
  SELECT k.id, k.dated, k.contactpersonname, k.discussion, k.nextfollowupdt, k.projectionvalue, k.projectiondt, k.itemcategoryid
    FROM customercalling k WHERE k.customerid = customerid AND (IFNULL(fyid, 0) = 0 OR k.fyid = fyid)
   ORDER BY k.dated DESC, k.id DESC;
END //

DELIMITER ;
