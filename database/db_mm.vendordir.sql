-- db_mm, vendor directory (vendors that are not suppliers yet, with the items they offer) and item-code requests
-- (a department asks for a code for an item it describes; the store gives it one).

CREATE TABLE vendordirectory (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, vendortype VARCHAR(20), partyname VARCHAR(200) NOT NULL, address1 VARCHAR(300),
  address2 VARCHAR(300), country VARCHAR(100), state VARCHAR(100), city VARCHAR(100), mobile VARCHAR(50), otherphone VARCHAR(50),
  contactperson VARCHAR(200), email VARCHAR(200), createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE vendordirectorydtl (
  id INT AUTO_INCREMENT PRIMARY KEY, directoryid INT NOT NULL, coid INT, boid INT, itemname VARCHAR(300), techspecs VARCHAR(500), type VARCHAR(50),
  brand VARCHAR(100), rate DECIMAL(18,4), leadtime VARCHAR(50), vendorstatusid INT, infosourceid INT, remarks VARCHAR(500),
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE itemcoderequest (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, date DATE, time VARCHAR(20), deptid INT, userid INT, itemdesc VARCHAR(500) NOT NULL,
  itemcode VARCHAR(200), uomid INT, itemtype INT, isactive TINYINT(1) NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);

DELIMITER //

-- The vendor directory screen's lists: countries, brands, item types, units.
CREATE PROCEDURE pr_getvendordirectorycommonapi(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT c.id, c.name FROM db_masters.country c ORDER BY c.name;
  SELECT b.id, b.name FROM db_masters.brand b WHERE b.isactive = 1 ORDER BY b.name;
  SELECT t.id, t.name FROM db_masters.itemtypes t WHERE t.isactive = 1 ORDER BY t.name;
  SELECT u.id, u.name, u.code FROM db_masters.uom u WHERE u.isactive = 1 ORDER BY u.name;
END //

-- statementtype Insert adds the vendor (one row of dirhdr) with the items it offers (dirdtl); Update changes the vendor the row's id
-- names and replaces its items. A vendor of the same name in the same city is taken once. Answers id and a message (id 0: not saved).
CREATE PROCEDURE pr_SaveVendordirectory(statementtype VARCHAR(20), dirhdr LONGTEXT, dirdtl LONGTEXT, coid INT, boid INT, fyid INT, userid INT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_h AS
    SELECT NULLIF(j.id, '') AS id, j.vendortype, TRIM(j.partyname) AS partyname, j.address1, j.address2, j.country, j.state, j.city, j.mobile,
           j.otherphone, j.contactperson, j.email
      FROM JSON_TABLE(dirhdr, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', vendortype VARCHAR(20) PATH '$.vendortype', partyname VARCHAR(200) PATH '$.partyname',
             address1 VARCHAR(300) PATH '$.address1', address2 VARCHAR(300) PATH '$.address2', country VARCHAR(100) PATH '$.country',
             state VARCHAR(100) PATH '$.state', city VARCHAR(100) PATH '$.city', mobile VARCHAR(50) PATH '$.mobile', otherphone VARCHAR(50) PATH '$.otherphone',
             contactperson VARCHAR(200) PATH '$.contactperson', email VARCHAR(200) PATH '$.email')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_d AS
    SELECT j.itemname, j.techspecs, j.type, j.brand, NULLIF(j.rate, '') AS rate, j.leadtime, NULLIF(j.vendorstatusid, '') AS vendorstatusid,
           NULLIF(j.infosourceid, '') AS infosourceid, j.remarks
      FROM JSON_TABLE(IFNULL(dirdtl, '[]'), '$[*]' COLUMNS(
             itemname VARCHAR(300) PATH '$.itemname', techspecs VARCHAR(500) PATH '$.techspecs', type VARCHAR(50) PATH '$.type',
             brand VARCHAR(100) PATH '$.brand', rate VARCHAR(30) PATH '$.rate', leadtime VARCHAR(50) PATH '$.leadtime',
             vendorstatusid VARCHAR(20) PATH '$.vendorstatusid', infosourceid VARCHAR(20) PATH '$.infosourceid', remarks VARCHAR(500) PATH '$.remarks')) j;
  SELECT t.id INTO v_id FROM tmp_h t;
  IF IFNULL((SELECT t.partyname FROM tmp_h t), '') = '' THEN
    SET v_msg = 'Party name is required';
  ELSEIF EXISTS (SELECT 1 FROM vendordirectory v JOIN tmp_h t ON v.partyname = t.partyname AND v.city <=> t.city
                  WHERE v.coid <=> coid AND v.id <> IFNULL(v_id, 0)) THEN
    SET v_msg = 'This vendor is already in the directory';
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM vendordirectory v WHERE v.id = v_id) THEN
    SET v_msg = 'Vendor not found';
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SET v_msg = CONCAT('Unknown statement type ', statementtype);
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, v_msg AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO vendordirectory (coid, boid, fyid, vendortype, partyname, address1, address2, country, state, city, mobile, otherphone, contactperson,
                                   email, createdby)
        SELECT coid, boid, fyid, t.vendortype, t.partyname, t.address1, t.address2, t.country, t.state, t.city, t.mobile, t.otherphone, t.contactperson,
               t.email, userid
          FROM tmp_h t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE vendordirectory v JOIN tmp_h t
         SET v.vendortype = t.vendortype, v.partyname = t.partyname, v.address1 = t.address1, v.address2 = t.address2, v.country = t.country,
             v.state = t.state, v.city = t.city, v.mobile = t.mobile, v.otherphone = t.otherphone, v.contactperson = t.contactperson, v.email = t.email,
             v.modifiedby = userid, v.modifiedon = NOW()
       WHERE v.id = v_id;
      DELETE d FROM vendordirectorydtl d WHERE d.directoryid = v_id;
    END IF;
    INSERT INTO vendordirectorydtl (directoryid, coid, boid, itemname, techspecs, type, brand, rate, leadtime, vendorstatusid, infosourceid, remarks, createdby)
      SELECT v_id, coid, boid, d.itemname, d.techspecs, d.type, d.brand, d.rate, d.leadtime, d.vendorstatusid, d.infosourceid, d.remarks, userid FROM tmp_d d;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_h;
  DROP TEMPORARY TABLE tmp_d;
END //

-- A page of the directory's vendors (type: of that vendor type; name, city, contact or an offered item LIKE search), then the count.
CREATE PROCEDURE pr_getvendordirectorylist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), type VARCHAR(20),
  search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * v_size;
  SELECT SQL_CALC_FOUND_ROWS v.id, v.vendortype, v.partyname, v.address1, v.city, v.state, v.country, v.mobile, v.contactperson, v.email,
         (SELECT COUNT(*) FROM vendordirectorydtl d WHERE d.directoryid = v.id) AS items
    FROM vendordirectory v
   WHERE (IFNULL(coid, 0) = 0 OR v.coid = coid) AND (IFNULL(type, '') = '' OR v.vendortype = type)
     AND (IFNULL(search, '') = '' OR v.partyname LIKE CONCAT('%', search, '%') OR v.city LIKE CONCAT('%', search, '%')
          OR v.contactperson LIKE CONCAT('%', search, '%')
          OR EXISTS (SELECT 1 FROM vendordirectorydtl d WHERE d.directoryid = v.id AND d.itemname LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'partyname', v.partyname, IF(sort = 'city', v.city, LPAD(v.id, 10, '0'))), NULL) DESC,
            IF(sort = 'partyname', v.partyname, IF(sort = 'city', v.city, LPAD(v.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The vendor, then the items it offers.
CREATE PROCEDURE pr_getdirectorydata(coid INT, boid INT, userid BIGINT, fyid INT, dirid BIGINT)
BEGIN
  SELECT v.id, v.coid, v.boid, v.vendortype, v.partyname, v.address1, v.address2, v.country, v.state, v.city, v.mobile, v.otherphone, v.contactperson,
         v.email, v.createdby, v.createdon, v.modifiedby, v.modifiedon
    FROM vendordirectory v WHERE v.id = dirid;
  SELECT d.id, d.coid, d.boid, d.directoryid, d.itemname, d.techspecs, d.type, d.brand, d.rate, d.leadtime, d.vendorstatusid, d.infosourceid, d.remarks
    FROM vendordirectorydtl d WHERE d.directoryid = dirid ORDER BY d.id;
END //

-- type 'I': the items the directory's vendors offer (item name LIKE search) with who offers them; otherwise the vendors (name LIKE search).
CREATE PROCEDURE pr_getvendorsoritems(coid INT, boid INT, type CHAR(1), userid INT, search VARCHAR(200))
BEGIN
  IF type = 'I' THEN
    SELECT d.itemname, d.techspecs, d.brand, d.rate, d.leadtime, v.id AS directoryid, v.partyname, v.city, v.mobile
      FROM vendordirectorydtl d JOIN vendordirectory v ON v.id = d.directoryid
     WHERE (IFNULL(coid, 0) = 0 OR v.coid = coid) AND (IFNULL(search, '') = '' OR d.itemname LIKE CONCAT('%', search, '%'))
     ORDER BY d.itemname, v.partyname;
  ELSE
    SELECT v.id AS directoryid, v.partyname, v.vendortype, v.city, v.mobile, v.contactperson, v.email
      FROM vendordirectory v
     WHERE (IFNULL(coid, 0) = 0 OR v.coid = coid) AND (IFNULL(search, '') = '' OR v.partyname LIKE CONCAT('%', search, '%'))
     ORDER BY v.partyname;
  END IF;
END //

-- The item-code request screen's lists: departments, units, item types.
CREATE PROCEDURE pr_getreqitemcommonapi(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT d.id, d.name FROM db_masters.department d WHERE d.isactive = 1 AND (IFNULL(coid, 0) = 0 OR d.coid = coid) ORDER BY d.name;
  SELECT u.id, u.name, u.code FROM db_masters.uom u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT t.id, t.name FROM db_masters.itemtypes t WHERE t.isactive = 1 ORDER BY t.name;
END //

-- statementtype Insert adds the requests (rows of itmarray, each needing a description); Update changes the rows their ids name,
-- which is where the store gives the code. A code that an item or another request already has is refused.
-- Answers id (the first row's) and a message (id 0 when nothing was saved).
CREATE PROCEDURE pr_Saveitemreq(statementtype VARCHAR(20), itmarray LONGTEXT, coid INT, boid INT, fyid INT, userid INT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_r AS
    SELECT NULLIF(j.id, '') AS id, db_general.fn_todate(j.date) AS date, j.time, NULLIF(j.deptid, '') AS deptid, NULLIF(j.userid, '') AS userid,
           TRIM(j.itemdesc) AS itemdesc, NULLIF(TRIM(j.itemcode), '') AS itemcode, NULLIF(j.uomid, '') AS uomid, NULLIF(j.itemtype, '') AS itemtype,
           IF(j.isactive IN ('0', 'false', 'False'), 0, 1) AS isactive
      FROM JSON_TABLE(itmarray, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', date VARCHAR(30) PATH '$.date', time VARCHAR(20) PATH '$.time', deptid VARCHAR(20) PATH '$.deptid',
             userid VARCHAR(20) PATH '$.userid', itemdesc VARCHAR(500) PATH '$.itemdesc', itemcode VARCHAR(200) PATH '$.itemcode',
             uomid VARCHAR(20) PATH '$.uomid', itemtype VARCHAR(20) PATH '$.itemtype', isactive VARCHAR(10) PATH '$.isactive')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_r) OR EXISTS (SELECT 1 FROM tmp_r r WHERE IFNULL(r.itemdesc, '') = '') THEN
    SET v_msg = 'Every request needs an item description';
  ELSEIF EXISTS (SELECT 1 FROM tmp_r r WHERE r.itemcode IS NOT NULL
                    AND (EXISTS (SELECT 1 FROM itemmaster i WHERE i.itemcode = r.itemcode)
                         OR EXISTS (SELECT 1 FROM itemcoderequest q WHERE q.itemcode = r.itemcode AND q.id <> IFNULL(r.id, 0)))) THEN
    SET v_msg = 'Item code already exists';
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM tmp_r r WHERE NOT EXISTS (SELECT 1 FROM itemcoderequest q WHERE q.id = r.id)) THEN
    SET v_msg = 'Request not found';
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SET v_msg = CONCAT('Unknown statement type ', statementtype);
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, v_msg AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO itemcoderequest (coid, boid, fyid, date, time, deptid, userid, itemdesc, itemcode, uomid, itemtype, isactive, createdby)
      SELECT coid, boid, fyid, IFNULL(r.date, CURDATE()), r.time, r.deptid, IFNULL(r.userid, userid), r.itemdesc, r.itemcode, r.uomid, r.itemtype,
             r.isactive, userid
        FROM tmp_r r;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSE
    UPDATE itemcoderequest q JOIN tmp_r r ON r.id = q.id
       SET q.date = IFNULL(r.date, q.date), q.time = r.time, q.deptid = r.deptid, q.itemdesc = r.itemdesc, q.itemcode = r.itemcode, q.uomid = r.uomid,
           q.itemtype = r.itemtype, q.isactive = r.isactive, q.modifiedby = userid, q.modifiedon = NOW();
    SELECT (SELECT CAST(MIN(r.id) AS SIGNED) FROM tmp_r r) AS id, 'Updated successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_r;
END //

-- A page of the item-code requests (description or code LIKE search) with the department, unit and whether a code was given, then the count.
CREATE PROCEDURE pr_getreqitemlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * v_size;
  SELECT SQL_CALC_FOUND_ROWS q.id, q.date, q.time, q.deptid, d.name AS department, q.userid, q.itemdesc, q.itemcode, q.uomid, u.name AS uom,
         q.itemtype, t.name AS itemtypename, q.isactive, IF(q.itemcode IS NULL, 'Pending', 'Coded') AS status
    FROM itemcoderequest q LEFT JOIN db_masters.department d ON d.id = q.deptid LEFT JOIN db_masters.uom u ON u.id = q.uomid
         LEFT JOIN db_masters.itemtypes t ON t.id = q.itemtype
   WHERE (IFNULL(coid, 0) = 0 OR q.coid = coid)
     AND (IFNULL(search, '') = '' OR q.itemdesc LIKE CONCAT('%', search, '%') OR q.itemcode LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemdesc', q.itemdesc, LPAD(q.id, 10, '0')), NULL) DESC, IF(sort = 'itemdesc', q.itemdesc, LPAD(q.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getreqitemdata(coid INT, boid INT, userid BIGINT, fyid INT, reqitmid BIGINT)
BEGIN
  SELECT q.id, q.coid, q.boid, q.date, q.time, q.deptid, d.name AS department, q.userid, q.itemdesc, q.itemcode, q.uomid, q.itemtype, q.isactive,
         q.createdby, q.createdon, q.modifiedby, q.modifiedon
    FROM itemcoderequest q LEFT JOIN db_masters.department d ON d.id = q.deptid WHERE q.id = reqitmid;
END //

DELIMITER ;
