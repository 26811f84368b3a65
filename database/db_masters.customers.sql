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

-- customers and prospects are saved by db_masters.sql's pr_saveparty, as the suppliers are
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
