-- db_mm, item master area: what hangs off an item (suppliers, brands, types, dimensions, images), the dimensions of a
-- category, requested (new) items; the procedures of the item master, its categories, stock and history.

CREATE TABLE itemcategorydimension (id INT AUTO_INCREMENT PRIMARY KEY, categoryid INT NOT NULL, dimensionid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE item_supplier (
  id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, suplid INT, brandid INT, suplitemcode VARCHAR(100), suplitemrate DECIMAL(18,4),
  leadtimeair INT, leadtimesurface INT, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, priority INT);
CREATE TABLE item_brand (id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, brandid INT, coid INT, boid INT);
CREATE TABLE item_type (id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, typeid INT, coid INT, boid INT);
CREATE TABLE item_dimension (
  id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, dimensionid INT, value VARCHAR(200), isactive TINYINT(1) NOT NULL DEFAULT 1,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE item_images (
  id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, filename VARCHAR(300), fileinfo VARCHAR(1000), coid INT, boid INT, fyid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- a request for new items (status 'P' pending until an item is made for every line)
CREATE TABLE requesteditem (
  id INT AUTO_INCREMENT PRIMARY KEY, deptid INT, userid INT, date DATE, time VARCHAR(20), itemtype INT, coid INT, boid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE requesteditemdtl (id INT AUTO_INCREMENT PRIMARY KEY, reqid INT NOT NULL, itemid INT, itemname VARCHAR(500), itemuom INT);

DELIMITER //

-- Every item category of the company with its level in the tree and its number of children (the tree and leaf lists read
-- id, value, code, parentgroupid by position, and level, parentgroupid, childcnt by name).
CREATE PROCEDURE pr_getitemcategorylist(Coid INT)
BEGIN
  WITH RECURSIVE tree AS (
    SELECT c.id, 0 AS level FROM itemcategory c WHERE c.parentid = 0 AND (IFNULL(Coid, 0) = 0 OR c.coid = Coid)
    UNION ALL
    SELECT c.id, t.level + 1 FROM itemcategory c JOIN tree t ON c.parentid = t.id)
  SELECT c.id, c.name AS value, c.code, c.parentid AS parentgroupid, t.level,
         (SELECT COUNT(*) FROM itemcategory k WHERE k.parentid = c.id) AS childcnt, c.isactive, c.purchaseitem, c.saleitem
    FROM itemcategory c JOIN tree t ON t.id = c.id
   ORDER BY t.level, c.name;
END //

-- The category, then its dimensions.
CREATE PROCEDURE pr_getitemcategorydata(coid INT, boid INT, id INT)
BEGIN
  SELECT c.id, c.code AS categorycode, c.name AS categoryname, c.parentid AS parentcategoryid, p.name AS parentcategory, c.isactive,
         c.purchaseitem, c.saleitem, c.coid, c.boid
    FROM itemcategory c LEFT JOIN itemcategory p ON p.id = c.parentid WHERE c.id = id;
  SELECT d.id, d.dimensionid, d.createdby, d.createdon FROM itemcategorydimension d WHERE d.categoryid = id;
END //

-- statementtype Insert adds a category under parentcategoryid (0: top level); Update changes category id. The code is unique in the company.
CREATE PROCEDURE pr_saveitemcategory(categorycode VARCHAR(50), categoryname VARCHAR(200), isactive VARCHAR(10), parentcategoryid INT,
  purchaseitem VARCHAR(10), saleitem VARCHAR(10), coid INT, boid INT, userid INT, id INT, statementtype VARCHAR(20), dimenstionarray LONGTEXT)
BEGIN
  DECLARE v_id INT DEFAULT IFNULL(id, 0);
  IF IFNULL(categoryname, '') = '' THEN
    SELECT 0 AS id, 'Category name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM itemcategory c WHERE c.code = categorycode AND c.coid <=> coid AND c.id <> v_id) THEN
    SELECT 0 AS id, 'Category code already exists' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM itemcategory c WHERE c.id = v_id) THEN
    SELECT 0 AS id, 'Category not found' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO itemcategory (parentid, code, name, coid, boid, createdby) VALUES (IFNULL(parentcategoryid, 0), categorycode, categoryname, coid, boid, userid);
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE itemcategory c
       SET c.parentid = IFNULL(parentcategoryid, 0), c.code = categorycode, c.name = categoryname,
           c.isactive = IFNULL(isactive, '1') IN ('1', 'true'), c.purchaseitem = IFNULL(purchaseitem, '') IN ('1', 'true'),
           c.saleitem = IFNULL(saleitem, '') IN ('1', 'true'), c.modifiedby = IF(statementtype = 'Update', userid, NULL),
           c.modifiedon = IF(statementtype = 'Update', NOW(), NULL)
     WHERE c.id = v_id;
    DELETE d FROM itemcategorydimension d WHERE d.categoryid = v_id;
    INSERT INTO itemcategorydimension (categoryid, dimensionid, createdby)
      SELECT v_id, NULLIF(j.dimensionid, ''), userid
        FROM JSON_TABLE(IFNULL(dimenstionarray, '[]'), '$[*]' COLUMNS(dimensionid VARCHAR(20) PATH '$.dimensionid')) j;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- The categories of the company that already have this code, or this name under the same parent (none: no rows).
CREATE PROCEDURE pr_check_itemcategoryduplicatecode(coid INT, boid INT, code VARCHAR(50), parentid INT, name VARCHAR(200))
BEGIN
  SELECT c.id, c.code, c.name, c.parentid
    FROM itemcategory c
   WHERE (IFNULL(coid, 0) = 0 OR c.coid = coid)
     AND ((IFNULL(code, '') <> '' AND c.code = code) OR (IFNULL(name, '') <> '' AND c.name = name AND c.parentid = IFNULL(parentid, 0)));
END //

-- The look-ups of the item screen: leaf categories, units, item types, brands, suppliers, GST rates, HSN codes, stores.
CREATE PROCEDURE pr_commonapiitemmaster(coid INT, boid INT, itemid INT, fyid INT, userid INT)
BEGIN
  SELECT c.id, c.code, c.name FROM itemcategory c
   WHERE c.isactive = 1 AND (IFNULL(coid, 0) = 0 OR c.coid = coid) AND NOT EXISTS (SELECT 1 FROM itemcategory k WHERE k.parentid = c.id)
   ORDER BY c.name;
  SELECT u.id, u.name, u.code FROM db_masters.uom u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT t.id, t.name FROM db_masters.itemtypes t WHERE t.isactive = 1 ORDER BY t.name;
  SELECT b.id, b.name FROM db_masters.brand b WHERE b.isactive = 1 ORDER BY b.name;
  SELECT p.id, p.name, p.vendorcode FROM db_masters.party p WHERE p.partytype = 'S' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT g.id, g.description, g.igst FROM gstmaster g ORDER BY g.description;
  SELECT h.id, h.hsncode, h.gstid FROM hsnmaster h ORDER BY h.hsncode;
  SELECT s.id, s.name, s.code FROM store s WHERE s.isactive = 1 AND (IFNULL(coid, 0) = 0 OR s.coid = coid) ORDER BY s.name;
END //

-- The items that already have this old code (none: no rows).
CREATE PROCEDURE pr_checkduplicateoldcode(oldcode VARCHAR(200))
BEGIN
  SELECT i.id, i.itemcode, i.itemname, i.oldcode FROM itemmaster i WHERE IFNULL(oldcode, '') <> '' AND i.oldcode = oldcode;
END //

-- Active items for pick lists: filtered by category, sub-categories (comma list), types (comma list) and search (on code,
-- name or old code; searchtype 'code' or 'name' narrows it).
CREATE PROCEDURE pr_commonapiitemlist(coid INT, boid INT, fyid INT, userid INT, accesstoken VARCHAR(500), search VARCHAR(200),
  searchtype VARCHAR(50), categoryid INT, subcategoryid VARCHAR(1000), itemtypeids VARCHAR(1000))
BEGIN
  SELECT i.id, i.itemcode, i.itemname, i.oldcode, i.itemcategoryid, c.name AS category, i.issuingunitid, u.name AS issuingunit,
         i.receivingunitid, r.name AS receivingunit, i.hsncode, i.gstid, i.taxrate
    FROM itemmaster i LEFT JOIN itemcategory c ON c.id = i.itemcategoryid
         LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid LEFT JOIN db_masters.uom r ON r.id = i.receivingunitid
   WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid)
     AND (IFNULL(categoryid, 0) = 0 OR i.itemcategoryid = categoryid OR c.parentid = categoryid)
     AND (IFNULL(subcategoryid, '') IN ('', '0') OR FIND_IN_SET(i.itemcategoryid, REPLACE(subcategoryid, ' ', '')))
     AND (IFNULL(itemtypeids, '') IN ('', '0') OR EXISTS (SELECT 1 FROM item_type t WHERE t.itemid = i.id AND FIND_IN_SET(t.typeid, REPLACE(itemtypeids, ' ', ''))))
     AND (IFNULL(search, '') = ''
          OR (IFNULL(searchtype, '') IN ('', 'code') AND (i.itemcode LIKE CONCAT('%', search, '%') OR i.oldcode LIKE CONCAT('%', search, '%')))
          OR (IFNULL(searchtype, '') IN ('', 'name') AND i.itemname LIKE CONCAT('%', search, '%')))
   ORDER BY i.itemname;
END //

-- A page of the items with their stock in hand (all stores, or storeid), filtered like pr_commonapiitemlist and by itemid;
-- then the total count.
CREATE PROCEDURE pr_itemenquiry(PageNumber BIGINT, PageSize BIGINT, coid INT, boid INT, fyid INT, storeid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), userid INT, accesstoken VARCHAR(500), search VARCHAR(200), searchtype VARCHAR(50), categoryid INT,
  itemtypeids VARCHAR(1000), itemid INT)
BEGIN
  DECLARE v_size BIGINT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip BIGINT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS i.id, i.itemcode, i.itemname, i.oldcode, i.itemcategoryid, c.name AS category, i.issuingunitid,
         u.name AS issuingunit, i.minlevel, i.maxlevel, i.rol, i.lastpurchaserate, i.isactive,
         IFNULL((SELECT SUM(s.qty) FROM stockledger s WHERE s.itemid = i.id AND (IFNULL(storeid, 0) = 0 OR s.storeid = storeid)), 0) AS stockinhand
    FROM itemmaster i LEFT JOIN itemcategory c ON c.id = i.itemcategoryid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
   WHERE (IFNULL(coid, 0) = 0 OR i.coid = coid) AND (IFNULL(itemid, 0) = 0 OR i.id = itemid)
     AND (IFNULL(categoryid, 0) = 0 OR i.itemcategoryid = categoryid OR c.parentid = categoryid)
     AND (IFNULL(itemtypeids, '') IN ('', '0') OR EXISTS (SELECT 1 FROM item_type t WHERE t.itemid = i.id AND FIND_IN_SET(t.typeid, REPLACE(itemtypeids, ' ', ''))))
     AND (IFNULL(search, '') = ''
          OR (IFNULL(searchtype, '') IN ('', 'code') AND (i.itemcode LIKE CONCAT('%', search, '%') OR i.oldcode LIKE CONCAT('%', search, '%')))
          OR (IFNULL(searchtype, '') IN ('', 'name') AND i.itemname LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemname', i.itemname, IF(sort = 'itemcode', i.itemcode, LPAD(i.id, 10, '0'))), NULL) DESC,
            IF(sort = 'itemname', i.itemname, IF(sort = 'itemcode', i.itemcode, LPAD(i.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Records an uploaded item image and makes it the item's image.
CREATE PROCEDURE pr_saveitem_images(statementtype VARCHAR(20), userid INT, filename VARCHAR(300), ItemImageInfo VARCHAR(1000), coid INT,
  boid INT, fyid INT, Itemid BIGINT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM itemmaster i WHERE i.id = Itemid) THEN
    SELECT 0 AS id, 'Item not found' AS message;
  ELSE
    INSERT INTO item_images (itemid, filename, fileinfo, coid, boid, fyid, createdby) VALUES (Itemid, filename, ItemImageInfo, coid, boid, fyid, userid);
    UPDATE itemmaster i SET i.itemimage = filename WHERE i.id = Itemid;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
END //

-- The stock movements of the item (of the year fyid, and those with no year such as the opening stock), oldest first,
-- with the running balance.
CREATE PROCEDURE pr_GetitemHistory(coid INT, boid INT, fyid INT, itemid INT)
BEGIN
  SELECT s.id, s.trandate, s.trantype, s.tranid, s.tranno, s.storeid, st.name AS store, s.itemid, i.itemcode, i.itemname,
         IF(s.qty > 0, s.qty, 0) AS inqty, IF(s.qty < 0, -s.qty, 0) AS outqty, s.rate, s.batchno, s.arno,
         SUM(s.qty) OVER (PARTITION BY s.itemid ORDER BY s.trandate, s.id) AS balance
    FROM stockledger s JOIN itemmaster i ON i.id = s.itemid LEFT JOIN store st ON st.id = s.storeid
   WHERE (IFNULL(itemid, 0) = 0 OR s.itemid = itemid) AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
     AND (IFNULL(fyid, 0) = 0 OR s.fyid IS NULL OR s.fyid = fyid)
   ORDER BY s.itemid, s.trandate, s.id;
END //

-- The item's stock in hand by A.R. number (and batch) in the store (all stores when storeid is 0).
CREATE PROCEDURE pr_itemstockarwise(coid INT, boid INT, fyid INT, itemid INT, storeid INT)
BEGIN
  SELECT s.itemid, s.storeid, st.name AS store, s.arno, s.batchno, MIN(s.mfgdate) AS mfgdate, MIN(s.expirydate) AS expirydate, SUM(s.qty) AS stock
    FROM stockledger s LEFT JOIN store st ON st.id = s.storeid
   WHERE s.itemid = itemid AND (IFNULL(storeid, 0) = 0 OR s.storeid = storeid) AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
   GROUP BY s.itemid, s.storeid, st.name, s.arno, s.batchno
  HAVING SUM(s.qty) <> 0
   ORDER BY s.storeid, s.arno, s.batchno;
END //

-- The item's stock in hand in each store.
CREATE PROCEDURE pr_itemstockstorewise(coid INT, boid INT, fyid INT, itemid BIGINT)
BEGIN
  SELECT s.itemid, s.storeid, st.name AS store, SUM(s.qty) AS stock
    FROM stockledger s LEFT JOIN store st ON st.id = s.storeid
   WHERE s.itemid = itemid AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
   GROUP BY s.itemid, s.storeid, st.name
   ORDER BY s.storeid;
END //

-- The look-ups of the requested-item screen: units and item types.
CREATE PROCEDURE pr_commonapirequesteditem(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT u.id, u.name, u.code FROM db_masters.uom u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT t.id, t.name FROM db_masters.itemtypes t WHERE t.isactive = 1 ORDER BY t.name;
END //

-- statementtype Insert adds the request (one row of hdrarray) with its lines; Update changes the request that the row's id
-- names and replaces its lines (a line with an itemid is one whose item has been made).
CREATE PROCEDURE pr_saverequesteditem(statementtype VARCHAR(20), userid INT, hdrarray LONGTEXT, dtlarray LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_req AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.deptid, '') AS deptid, NULLIF(j.userid, '') AS userid, db_general.fn_todate(j.date) AS date,
           j.time, NULLIF(j.itemtype, '') AS itemtype, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(hdrarray, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', deptid VARCHAR(20) PATH '$.deptid', userid VARCHAR(20) PATH '$.userid',
             date VARCHAR(30) PATH '$.date', time VARCHAR(20) PATH '$.time', itemtype VARCHAR(20) PATH '$.itemtype',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j;
  CREATE TEMPORARY TABLE tmp_reqdtl AS
    SELECT NULLIF(j.itemid, '') AS itemid, j.itemname, NULLIF(j.itemuom, '') AS itemuom
      FROM JSON_TABLE(IFNULL(dtlarray, '[]'), '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', itemname VARCHAR(500) PATH '$.itemname',
             itemuom VARCHAR(20) PATH '$.itemuom')) j;
  SELECT t.id INTO v_id FROM tmp_req t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_req) <> 1 THEN
    SELECT 0 AS id, 'One request is required' AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_reqdtl) OR EXISTS (SELECT 1 FROM tmp_reqdtl d WHERE IFNULL(d.itemname, '') = '') THEN
    SELECT 0 AS id, 'Every requested item needs a name' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM requesteditem r WHERE r.id = v_id) THEN
    SELECT 0 AS id, 'Request not found' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO requesteditem (deptid, userid, date, time, itemtype, coid, boid, createdby)
        SELECT t.deptid, IFNULL(t.userid, userid), IFNULL(t.date, CURDATE()), t.time, t.itemtype, t.coid, t.boid, userid FROM tmp_req t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE requesteditem r JOIN tmp_req t
         SET r.deptid = t.deptid, r.date = IFNULL(t.date, r.date), r.time = t.time, r.itemtype = t.itemtype, r.modifiedby = userid, r.modifiedon = NOW()
       WHERE r.id = v_id;
      DELETE d FROM requesteditemdtl d WHERE d.reqid = v_id;
    END IF;
    INSERT INTO requesteditemdtl (reqid, itemid, itemname, itemuom) SELECT v_id, d.itemid, d.itemname, d.itemuom FROM tmp_reqdtl d;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_req;
  DROP TEMPORARY TABLE tmp_reqdtl;
END //

-- A page of the requested item lines (type 'P': not yet made into an item, 'C': made), item name LIKE search; then the total count.
CREATE PROCEDURE pr_getrequestedItemList(PageNumber BIGINT, PageSize BIGINT, coid INT, boid INT, fyid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), userid INT, accesstoken VARCHAR(500), search VARCHAR(200), type VARCHAR(10))
BEGIN
  DECLARE v_size BIGINT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip BIGINT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS r.id AS reqid, r.date, r.time, r.deptid, r.userid, r.itemtype, t.name AS itemtypename, d.id AS dtlid,
         d.itemname, d.itemuom, u.name AS uom, d.itemid, i.itemcode, IF(d.itemid IS NULL, 'P', 'C') AS status
    FROM requesteditem r JOIN requesteditemdtl d ON d.reqid = r.id LEFT JOIN db_masters.itemtypes t ON t.id = r.itemtype
         LEFT JOIN db_masters.uom u ON u.id = d.itemuom LEFT JOIN itemmaster i ON i.id = d.itemid
   WHERE (IFNULL(coid, 0) = 0 OR r.coid = coid) AND (IFNULL(userid, 0) = 0 OR r.userid = userid)
     AND (IFNULL(type, '') = '' OR (type = 'P' AND d.itemid IS NULL) OR (type = 'C' AND d.itemid IS NOT NULL))
     AND (IFNULL(search, '') = '' OR d.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemname', d.itemname, LPAD(d.id, 10, '0')), NULL) DESC,
            IF(sort = 'itemname', d.itemname, LPAD(d.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of the requested item lines of every user still waiting for an item to be made; then the total count.
CREATE PROCEDURE pr_getrequestedItemsforconfirmation(PageNumber BIGINT, PageSize BIGINT, coid INT, boid INT, fyid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), userid INT, accesstoken VARCHAR(500), search VARCHAR(200))
BEGIN
  DECLARE v_size BIGINT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip BIGINT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS r.id AS reqid, r.date, r.time, r.deptid, r.userid, us.name AS username, r.itemtype, t.name AS itemtypename,
         d.id AS dtlid, d.itemname, d.itemuom, u.name AS uom
    FROM requesteditem r JOIN requesteditemdtl d ON d.reqid = r.id LEFT JOIN db_masters.itemtypes t ON t.id = r.itemtype
         LEFT JOIN db_masters.uom u ON u.id = d.itemuom LEFT JOIN db_general.users us ON us.id = r.userid
   WHERE d.itemid IS NULL AND (IFNULL(coid, 0) = 0 OR r.coid = coid)
     AND (IFNULL(search, '') = '' OR d.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemname', d.itemname, LPAD(d.id, 10, '0')), NULL) DESC,
            IF(sort = 'itemname', d.itemname, LPAD(d.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The request, then its lines.
CREATE PROCEDURE pr_getrequesteditemdata(coid INT, boid INT, reqid INT)
BEGIN
  SELECT r.id, r.deptid, r.userid, r.date, r.time, r.itemtype, r.coid, r.boid, r.createdby, r.createdon, r.modifiedby, r.modifiedon
    FROM requesteditem r WHERE r.id = reqid;
  SELECT d.id, d.reqid, d.itemid, d.itemname, d.itemuom, u.name AS uom
    FROM requesteditemdtl d LEFT JOIN db_masters.uom u ON u.id = d.itemuom WHERE d.reqid = reqid ORDER BY d.id;
END //

-- A page of the tender items of the marketing tender-item master (name, code or description LIKE search); then the total count.
CREATE PROCEDURE pr_gettenderitemlist(PageNumber BIGINT, PageSize BIGINT, coid INT, boid INT, fyid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), userid INT, accesstoken VARCHAR(500), search VARCHAR(200), searchtype VARCHAR(50))
BEGIN
  DECLARE v_size BIGINT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip BIGINT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.id, t.code, t.name, t.description, t.catid, c.name AS category, t.brandid, b.name AS brand, t.units,
         t.technicalspecs, t.remarks, t.coid, t.boid
    FROM db_mktg.tenderitem t LEFT JOIN itemcategory c ON c.id = t.catid LEFT JOIN db_masters.brand b ON b.id = t.brandid
   WHERE (IFNULL(coid, 0) = 0 OR t.coid = coid)
     AND (IFNULL(search, '') = '' OR t.name LIKE CONCAT('%', search, '%') OR t.code LIKE CONCAT('%', search, '%')
          OR t.description LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', t.name, IF(sort = 'code', t.code, LPAD(t.id, 10, '0'))), NULL) DESC,
            IF(sort = 'name', t.name, IF(sort = 'code', t.code, LPAD(t.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

DELIMITER ;
