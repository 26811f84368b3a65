-- db_masters, item master area: the look-ups of the item screen (units, item types, brands) and the item procedures that live here.

CREATE TABLE uom (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, code VARCHAR(20), coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE itemtypes (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE brand (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);

-- no job saves these; the item screen lists them
INSERT INTO uom (id, name, code, coid, boid) VALUES (1, 'Numbers', 'NOS', 1, 1), (2, 'Kilogram', 'KG', 1, 1), (3, 'Metre', 'MTR', 1, 1), (4, 'Litre', 'LTR', 1, 1);
INSERT INTO itemtypes (id, name, coid) VALUES (1, 'Raw Material', 1), (2, 'Consumable', 1), (3, 'Finished Good', 1), (4, 'Spare', 1);
INSERT INTO brand (id, name, coid, boid) VALUES (1, 'Generic', 1, 1), (2, 'SKF', 1, 1), (3, 'Tata', 1, 1);

DELIMITER //

CREATE PROCEDURE pr_getitemuom(coid INT, boid INT)
BEGIN
  SELECT u.id, u.name, u.code FROM uom u WHERE u.isactive = 1 AND (IFNULL(coid, 0) = 0 OR u.coid IS NULL OR u.coid = coid) ORDER BY u.name;
END //

CREATE PROCEDURE pr_getitemtype(Coid INT)
BEGIN
  SELECT t.id, t.name FROM itemtypes t WHERE t.isactive = 1 AND (IFNULL(Coid, 0) = 0 OR t.coid IS NULL OR t.coid = Coid) ORDER BY t.name;
END //

CREATE PROCEDURE pr_getitembrands(coid INT, boid INT)
BEGIN
  SELECT b.id, b.name FROM brand b WHERE b.isactive = 1 AND (IFNULL(coid, 0) = 0 OR b.coid IS NULL OR b.coid = coid) ORDER BY b.name;
END //

-- The item with its category and units, then its suppliers, brands, types, dimensions and images.
CREATE PROCEDURE pr_getitemdata(coid INT, boid INT, itemid INT)
BEGIN
  SELECT i.*, c.name AS category, r.name AS receivingunit, u.name AS issuingunit
    FROM db_mm.itemmaster i LEFT JOIN db_mm.itemcategory c ON c.id = i.itemcategoryid
         LEFT JOIN uom r ON r.id = i.receivingunitid LEFT JOIN uom u ON u.id = i.issuingunitid
   WHERE i.id = itemid;
  SELECT s.id, s.suplid, p.name AS supplier, s.itemid, s.brandid, s.suplitemcode, s.suplitemrate, s.leadtimeair, s.leadtimesurface,
         s.coid, s.boid, s.isactive, s.priority
    FROM db_mm.item_supplier s LEFT JOIN party p ON p.id = s.suplid WHERE s.itemid = itemid ORDER BY s.priority, s.id;
  SELECT b.id, b.brandid, m.name AS brand, b.itemid, b.coid, b.boid FROM db_mm.item_brand b LEFT JOIN brand m ON m.id = b.brandid WHERE b.itemid = itemid;
  SELECT t.id, t.typeid, m.name AS type, t.itemid, t.coid, t.boid FROM db_mm.item_type t LEFT JOIN itemtypes m ON m.id = t.typeid WHERE t.itemid = itemid;
  SELECT d.coid, d.boid, d.id, d.itemid, d.dimensionid, d.value, d.isactive, d.createdby, d.createdon FROM db_mm.item_dimension d WHERE d.itemid = itemid;
  SELECT g.id, g.itemid, g.filename, g.fileinfo, g.createdon FROM db_mm.item_images g WHERE g.itemid = itemid ORDER BY g.id;
END //

-- statementtype Insert adds the item (the one row of itemdata) with its suppliers, brands, types and dimensions, and its opening
-- stock (in issuing units) into store 1; Update changes the item that the row's id names and replaces all of those.
-- A blank name or an old code that another item has answers id 0.
CREATE PROCEDURE pr_saveitemmaster(statementtype VARCHAR(20), userid INT, itemdata LONGTEXT, supplieritem LONGTEXT, itembrand LONGTEXT,
  itemtype LONGTEXT, itemdimenstion LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_item AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.itemcategoryid, '') AS itemcategoryid, j.itemcode, j.itemname, j.itemalias,
           j.billingdescription, j.itemspecification, j.oldcode, j.specialcode, j.hsncode, NULLIF(j.taxrate, '') AS taxrate,
           NULLIF(j.receivingunitid, '') AS receivingunitid, NULLIF(j.issuingunitid, '') AS issuingunitid,
           NULLIF(j.unitconversionfactor, '') AS unitconversionfactor, j.itemimage, j.itemdrawing,
           NULLIF(j.openingstock, '') AS openingstock, NULLIF(j.openingstockissuingunit, '') AS openingstockissuingunit,
           NULLIF(j.openingrate, '') AS openingrate, NULLIF(j.openingvalue, '') AS openingvalue, NULLIF(j.landedrate, '') AS landedrate,
           NULLIF(j.lastpurchaserate, '') AS lastpurchaserate, NULLIF(j.eoq, '') AS eoq, NULLIF(j.moq, '') AS moq, j.itemclassABC,
           NULLIF(j.minlevel, '') AS minlevel, NULLIF(j.maxlevel, '') AS maxlevel, NULLIF(j.rol, '') AS rol,
           NULLIF(j.previousitemid, '') AS previousitemid, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid,
           IFNULL(j.isactive, '1') IN ('1', 'true') AS isactive, j.location, j.accessories, j.remarks, j.packing,
           NULLIF(j.gstid, '') AS gstid, NULLIF(j.mrp, '') AS mrp, j.drawingrefno, IFNULL(j.tomonitor, '') IN ('1', 'true') AS tomonitor,
           j.model, j.make, NULLIF(j.itemmrp, '') AS itemmrp, NULLIF(j.leadtime, '') AS leadtime
      FROM JSON_TABLE(itemdata, '$[*]' COLUMNS(
             id VARCHAR(30) PATH '$.id', itemcategoryid VARCHAR(30) PATH '$.itemcategoryid', itemcode VARCHAR(500) PATH '$.itemcode',
             itemname VARCHAR(500) PATH '$.itemname', itemalias VARCHAR(500) PATH '$.itemalias',
             billingdescription VARCHAR(500) PATH '$.billingdescription', itemspecification VARCHAR(500) PATH '$.itemspecification',
             oldcode VARCHAR(500) PATH '$.oldcode', specialcode VARCHAR(500) PATH '$.specialcode', hsncode VARCHAR(500) PATH '$.hsncode',
             taxrate VARCHAR(30) PATH '$.taxrate', receivingunitid VARCHAR(30) PATH '$.receivingunitid',
             issuingunitid VARCHAR(30) PATH '$.issuingunitid', unitconversionfactor VARCHAR(30) PATH '$.unitconversionfactor',
             itemimage VARCHAR(500) PATH '$.itemimage', itemdrawing VARCHAR(500) PATH '$.itemdrawing',
             openingstock VARCHAR(30) PATH '$.openingstock', openingstockissuingunit VARCHAR(30) PATH '$.openingstockissuingunit',
             openingrate VARCHAR(30) PATH '$.openingrate', openingvalue VARCHAR(30) PATH '$.openingvalue',
             landedrate VARCHAR(30) PATH '$.landedrate', lastpurchaserate VARCHAR(30) PATH '$.lastpurchaserate',
             eoq VARCHAR(30) PATH '$.eoq', moq VARCHAR(30) PATH '$.moq', itemclassABC VARCHAR(500) PATH '$.itemclassABC',
             minlevel VARCHAR(30) PATH '$.minlevel', maxlevel VARCHAR(30) PATH '$.maxlevel', rol VARCHAR(30) PATH '$.rol',
             previousitemid VARCHAR(30) PATH '$.previousitemid', coid VARCHAR(30) PATH '$.coid', boid VARCHAR(30) PATH '$.boid',
             isactive VARCHAR(30) PATH '$.isactive', location VARCHAR(500) PATH '$.location',
             accessories VARCHAR(500) PATH '$.accessories', remarks VARCHAR(500) PATH '$.remarks', packing VARCHAR(500) PATH '$.packing',
             gstid VARCHAR(30) PATH '$.gstid', mrp VARCHAR(30) PATH '$.mrp', drawingrefno VARCHAR(500) PATH '$.drawingrefno',
             tomonitor VARCHAR(30) PATH '$.tomonitor', model VARCHAR(500) PATH '$.model', make VARCHAR(500) PATH '$.make',
             itemmrp VARCHAR(30) PATH '$.itemmrp', leadtime VARCHAR(30) PATH '$.leadtime')) j;
  SELECT t.id INTO v_id FROM tmp_item t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_item t WHERE IFNULL(t.itemname, '') <> '') <> 1 THEN
    SELECT 0 AS id, 'One item with a name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM db_mm.itemmaster i JOIN tmp_item t ON IFNULL(t.oldcode, '') <> '' AND i.oldcode = t.oldcode
                  WHERE i.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, 'Old code already exists' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM db_mm.itemmaster i WHERE i.id = v_id) THEN
    SELECT 0 AS id, 'Item not found' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO db_mm.itemmaster (itemname, createdby) SELECT t.itemname, userid FROM tmp_item t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE db_mm.itemmaster i SET i.modifiedby = userid, i.modifiedon = NOW() WHERE i.id = v_id;
    END IF;
    UPDATE db_mm.itemmaster i JOIN tmp_item t
       SET i.itemcategoryid = t.itemcategoryid, i.itemcode = t.itemcode, i.itemname = t.itemname, i.itemalias = t.itemalias,
           i.billingdescription = t.billingdescription, i.itemspecification = t.itemspecification, i.oldcode = t.oldcode,
           i.specialcode = t.specialcode, i.hsncode = t.hsncode, i.taxrate = t.taxrate, i.receivingunitid = t.receivingunitid,
           i.issuingunitid = t.issuingunitid, i.unitconversionfactor = t.unitconversionfactor, i.itemimage = t.itemimage,
           i.itemdrawing = t.itemdrawing, i.openingstock = t.openingstock, i.openingstockissuingunit = t.openingstockissuingunit,
           i.openingrate = t.openingrate, i.openingvalue = t.openingvalue, i.landedrate = t.landedrate,
           i.lastpurchaserate = t.lastpurchaserate, i.eoq = t.eoq, i.moq = t.moq, i.itemclassABC = t.itemclassABC, i.minlevel = t.minlevel,
           i.maxlevel = t.maxlevel, i.rol = t.rol, i.previousitemid = t.previousitemid, i.coid = t.coid, i.boid = t.boid,
           i.isactive = t.isactive, i.location = t.location, i.accessories = t.accessories, i.remarks = t.remarks, i.packing = t.packing,
           i.gstid = t.gstid, i.mrp = t.mrp, i.drawingrefno = t.drawingrefno, i.tomonitor = t.tomonitor, i.model = t.model,
           i.make = t.make, i.itemmrp = t.itemmrp, i.leadtime = t.leadtime
     WHERE i.id = v_id;
    UPDATE db_mm.itemmaster i SET i.itemcode = LPAD(i.id, 6, '0') WHERE i.id = v_id AND IFNULL(i.itemcode, '') = '';
    DELETE s FROM db_mm.item_supplier s WHERE s.itemid = v_id;
    DELETE b FROM db_mm.item_brand b WHERE b.itemid = v_id;
    DELETE t FROM db_mm.item_type t WHERE t.itemid = v_id;
    DELETE d FROM db_mm.item_dimension d WHERE d.itemid = v_id;
    DELETE s FROM db_mm.stockledger s WHERE s.itemid = v_id AND s.trantype = 'OPENING';
    INSERT INTO db_mm.item_supplier (itemid, suplid, brandid, suplitemcode, suplitemrate, leadtimeair, leadtimesurface, coid, boid, isactive, priority)
      SELECT v_id, NULLIF(j.suplid, ''), NULLIF(j.brandid, ''), j.suplitemcode, NULLIF(j.suplitemrate, ''), NULLIF(j.leadtimeair, ''),
             NULLIF(j.leadtimesurface, ''), NULLIF(j.coid, ''), NULLIF(j.boid, ''), IFNULL(j.isactive, '1') IN ('1', 'true'), NULLIF(j.priority, '')
        FROM JSON_TABLE(IFNULL(supplieritem, '[]'), '$[*]' COLUMNS(suplid VARCHAR(20) PATH '$.suplid', brandid VARCHAR(20) PATH '$.brandid',
               suplitemcode VARCHAR(100) PATH '$.suplitemcode', suplitemrate VARCHAR(30) PATH '$.suplitemrate',
               leadtimeair VARCHAR(20) PATH '$.leadtimeair', leadtimesurface VARCHAR(20) PATH '$.leadtimesurface', coid VARCHAR(20) PATH '$.coid',
               boid VARCHAR(20) PATH '$.boid', isactive VARCHAR(10) PATH '$.isactive', priority VARCHAR(20) PATH '$.priority')) j;
    INSERT INTO db_mm.item_brand (itemid, brandid, coid, boid)
      SELECT v_id, NULLIF(j.brandid, ''), NULLIF(j.coid, ''), NULLIF(j.boid, '')
        FROM JSON_TABLE(IFNULL(itembrand, '[]'), '$[*]' COLUMNS(brandid VARCHAR(20) PATH '$.brandid', coid VARCHAR(20) PATH '$.coid',
               boid VARCHAR(20) PATH '$.boid')) j;
    INSERT INTO db_mm.item_type (itemid, typeid, coid, boid)
      SELECT v_id, NULLIF(j.typeid, ''), NULLIF(j.coid, ''), NULLIF(j.boid, '')
        FROM JSON_TABLE(IFNULL(itemtype, '[]'), '$[*]' COLUMNS(typeid VARCHAR(20) PATH '$.typeid', coid VARCHAR(20) PATH '$.coid',
               boid VARCHAR(20) PATH '$.boid')) j;
    INSERT INTO db_mm.item_dimension (itemid, dimensionid, value, isactive, coid, boid, createdby)
      SELECT v_id, NULLIF(j.dimensionid, ''), j.value, IFNULL(j.isactive, '1') IN ('1', 'true'), NULLIF(j.coid, ''), NULLIF(j.boid, ''), userid
        FROM JSON_TABLE(IFNULL(itemdimenstion, '[]'), '$[*]' COLUMNS(dimensionid VARCHAR(20) PATH '$.dimensionid', value VARCHAR(200) PATH '$.value',
               isactive VARCHAR(10) PATH '$.isactive', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j;
    INSERT INTO db_mm.stockledger (itemid, storeid, trantype, tranid, trandate, qty, rate, coid, boid, createdby)
      SELECT v_id, 1, 'OPENING', v_id, CURDATE(), COALESCE(t.openingstockissuingunit, t.openingstock), t.openingrate, t.coid, t.boid, userid
        FROM tmp_item t WHERE COALESCE(t.openingstockissuingunit, t.openingstock, 0) > 0;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_item;
END //

DELIMITER ;
