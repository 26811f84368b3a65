-- db_mm, bills of materials: a BOM (type 'S' standard, 'C' customised) lists the components (cid) of a product and the quantity
-- of each that one unit of the product takes. A component that has its own BOM explodes further (pr_explodeBOM, pr_mrpgrossreqd).
-- A product has one active BOM of a type; a revision (Update) raises its version.

CREATE TABLE bomheader (
  id INT AUTO_INCREMENT PRIMARY KEY, productid INT NOT NULL, type VARCHAR(10) NOT NULL DEFAULT 'S', version INT NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, revisedby INT, revisedon DATETIME, revisedreason VARCHAR(500), amendedby INT,
  amendedon DATETIME, amendentmentreason VARCHAR(500), confirmedby INT, confirmedon DATETIME, approvedby INT, approvedon DATETIME,
  deactivatedby INT, deactivatedon DATETIME, remarks VARCHAR(500), coid INT, boid INT, drawingno VARCHAR(100), batchsize DECIMAL(18,4),
  bomcategoryid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE bomdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, bomid INT NOT NULL, pid INT, cid INT NOT NULL, unit INT, quantity DECIMAL(18,6), tolerance DECIMAL(18,4),
  brandid INT, wastagequantity DECIMAL(18,4), wastagepercent DECIMAL(9,4), coid INT, boid INT, componentweight DECIMAL(18,4), rmtype VARCHAR(50),
  length DECIMAL(18,4), width DECIMAL(18,4));

DELIMITER //

-- The active BOM of an item: its standard BOM, else its latest customised one.
CREATE FUNCTION fn_itembom(p_itemid INT) RETURNS INT READS SQL DATA
BEGIN
  RETURN (SELECT b.id FROM bomheader b WHERE b.productid = p_itemid AND b.isactive = 1 ORDER BY b.type = 'S' DESC, b.id DESC LIMIT 1);
END //

-- The explosion of the item p_itemid through the BOMs into tmp_explode: one row a node (level 0 the item itself, qty 1), each child row
-- pointing at its parent row (parentid) and carrying the quantity per unit of the item (qty); at most 20 levels, and an item
-- that is already above itself on its path (a BOM that comes back to itself) is not exploded again.
CREATE PROCEDURE pr_explode_into_tmp(p_itemid INT, p_bomid INT)
BEGIN
  DECLARE v_level INT DEFAULT 0;
  DROP TEMPORARY TABLE IF EXISTS tmp_explode;
  CREATE TEMPORARY TABLE tmp_explode (id INT AUTO_INCREMENT PRIMARY KEY, bomid INT, parentitemid INT, level INT, parentid INT, itemid INT,
    qty DECIMAL(24,6), unit INT, lineqty DECIMAL(18,6), brandid INT, path VARCHAR(2000));
  INSERT INTO tmp_explode (bomid, parentitemid, level, parentid, itemid, qty)
    VALUES (IFNULL(p_bomid, fn_itembom(p_itemid)), 0, 0, 0, IFNULL(p_itemid, (SELECT b.productid FROM bomheader b WHERE b.id = p_bomid)), 1);
  UPDATE tmp_explode x SET x.path = CONCAT(',', x.itemid, ',');
  WHILE v_level < 20 AND EXISTS (SELECT 1 FROM tmp_explode x WHERE x.level = v_level AND x.bomid IS NOT NULL) DO
    INSERT INTO tmp_explode (bomid, parentitemid, level, parentid, itemid, qty, unit, lineqty, brandid, path)
      SELECT IF(LOCATE(CONCAT(',', d.cid, ','), x.path) > 0, NULL, fn_itembom(d.cid)), x.itemid, v_level + 1, x.id, d.cid, x.qty * d.quantity, d.unit,
             d.quantity, d.brandid, CONCAT(x.path, d.cid, ',')
        FROM tmp_explode x JOIN bomdetail d ON d.bomid = x.bomid
       WHERE x.level = v_level ORDER BY x.id, d.id;
    SET v_level = v_level + 1;
  END WHILE;
END //

-- A page of the active BOMs (type: of that type; product name or code LIKE search), then the count.
CREATE PROCEDURE pr_getbomlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), type VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * v_size;
  SELECT SQL_CALC_FOUND_ROWS b.id AS bomid, b.productid, i.itemcode, i.itemname, b.type, b.version, b.drawingno, b.batchsize, b.bomcategoryid, b.remarks,
         (SELECT COUNT(*) FROM bomdetail d WHERE d.bomid = b.id) AS components, b.createdon, b.revisedon
    FROM bomheader b LEFT JOIN itemmaster i ON i.id = b.productid
   WHERE b.isactive = 1 AND (IFNULL(coid, 0) = 0 OR b.coid = coid) AND (IFNULL(type, '') = '' OR b.type = type)
     AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR i.itemcode LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemname', i.itemname, LPAD(b.id, 10, '0')), NULL) DESC, IF(sort = 'itemname', i.itemname, LPAD(b.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The BOM with its product, then its components.
CREATE PROCEDURE pr_getbomdata(coid INT, boid INT, bomid INT, type VARCHAR(10))
BEGIN
  SELECT b.id AS bomid, b.productid, i.itemcode, i.itemname, b.type, b.version, b.createdby, b.createdon, b.revisedby, b.revisedon, b.revisedreason,
         b.amendedby, b.amendedon, b.amendentmentreason, b.confirmedby, b.confirmedon, b.approvedby, b.approvedon, b.deactivatedby, b.deactivatedon,
         b.remarks, b.coid, b.boid, b.drawingno, b.batchsize, b.bomcategoryid
    FROM bomheader b LEFT JOIN itemmaster i ON i.id = b.productid WHERE b.id = bomid;
  SELECT d.id, d.bomid, d.pid, d.cid, i.itemcode, i.itemname, d.unit, u.name AS unitname, d.quantity, d.tolerance, d.brandid, d.wastagequantity,
         d.wastagepercent, d.coid, d.boid, d.componentweight, d.rmtype, d.length, d.width, fn_itembom(d.cid) AS childbomid
    FROM bomdetail d LEFT JOIN itemmaster i ON i.id = d.cid LEFT JOIN db_masters.uom u ON u.id = d.unit WHERE d.bomid = bomid ORDER BY d.id;
END //

-- The BOM screen's lists: items, units, brands.
CREATE PROCEDURE pr_commonapibom(coid INT, boid INT, fyid INT)
BEGIN
  SELECT i.id AS itemid, i.itemcode, i.itemname, i.issuingunitid, fn_itembom(i.id) AS bomid FROM itemmaster i WHERE i.isactive = 1 ORDER BY i.itemname;
  SELECT u.id, u.name, u.code FROM db_masters.uom u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT b.id, b.name FROM db_masters.brand b WHERE b.isactive = 1 ORDER BY b.name;
END //

-- The active BOMs of a type ('S' standard, 'C' customised; all when empty) to pick from.
CREATE PROCEDURE pr_getstandardbomdata(coid INT, boid INT, checkbomtype VARCHAR(10))
BEGIN
  SELECT b.id AS bomid, b.productid, i.itemcode, i.itemname, b.type, b.version
    FROM bomheader b LEFT JOIN itemmaster i ON i.id = b.productid
   WHERE b.isactive = 1 AND (IFNULL(coid, 0) = 0 OR b.coid = coid) AND (IFNULL(checkbomtype, '') = '' OR b.type = checkbomtype)
   ORDER BY i.itemname;
END //

-- The same, with the product name or code LIKE search and the number of components.
CREATE PROCEDURE pr_get_standard_customized_bomlist(coid INT, boid INT, search VARCHAR(200), checkbomtype VARCHAR(10))
BEGIN
  SELECT b.id AS bomid, b.productid, i.itemcode, i.itemname, b.type, b.version, b.drawingno, b.batchsize,
         (SELECT COUNT(*) FROM bomdetail d WHERE d.bomid = b.id) AS components
    FROM bomheader b LEFT JOIN itemmaster i ON i.id = b.productid
   WHERE b.isactive = 1 AND (IFNULL(coid, 0) = 0 OR b.coid = coid) AND (IFNULL(checkbomtype, '') = '' OR b.type = checkbomtype)
     AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR i.itemcode LIKE CONCAT('%', search, '%'))
   ORDER BY i.itemname;
END //

-- The active BOMs the item already has (none: it may get one).
CREATE PROCEDURE pr_checkduplicatebom(itemid INT, coid INT, boid INT)
BEGIN
  SELECT b.id AS bomid, b.productid, b.type, b.version, 'BOM already exists for this item' AS message
    FROM bomheader b WHERE b.productid = itemid AND b.isactive = 1 AND (IFNULL(coid, 0) = 0 OR b.coid = coid);
END //

-- Copies the BOM bomid, lines and all, as a new BOM of type (the source's when empty) for the product itemid (the source's when 0),
-- unless that product already has an active BOM of that type. Answers id, version and a message (id 0: nothing copied).
CREATE PROCEDURE pr_copybom(coid INT, boid INT, bomid BIGINT, type VARCHAR(10), userid INT, itemid INT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_product INT;
  DECLARE v_type VARCHAR(10);
  SELECT IF(IFNULL(itemid, 0) = 0, b.productid, itemid), IFNULL(NULLIF(type, ''), b.type) INTO v_product, v_type FROM bomheader b WHERE b.id = bomid;
  IF IFNULL(v_product, 0) = 0 THEN
    SELECT 0 AS id, NULL AS version, 'BOM not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM bomheader b WHERE b.productid = v_product AND b.type = v_type AND b.isactive = 1) THEN
    SELECT 0 AS id, NULL AS version, 'BOM already exists for this item' AS message;
  ELSE
    INSERT INTO bomheader (productid, type, version, createdby, remarks, coid, boid, drawingno, batchsize, bomcategoryid)
      SELECT v_product, v_type, 1, userid, b.remarks, IFNULL(coid, b.coid), IFNULL(boid, b.boid), b.drawingno, b.batchsize, b.bomcategoryid
        FROM bomheader b WHERE b.id = bomid;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO bomdetail (bomid, pid, cid, unit, quantity, tolerance, brandid, wastagequantity, wastagepercent, coid, boid, componentweight, rmtype, length, width)
      SELECT v_id, IF(d.pid = h.productid, v_product, d.pid), d.cid, d.unit, d.quantity, d.tolerance, d.brandid, d.wastagequantity, d.wastagepercent,
             d.coid, d.boid, d.componentweight, d.rmtype, d.length, d.width
        FROM bomdetail d JOIN bomheader h ON h.id = d.bomid WHERE d.bomid = bomid ORDER BY d.id;
    SELECT v_id AS id, 1 AS version, 'Copied successfully' AS message;
  END IF;
END //

-- Copies the BOM bomid as the customised BOM (type 'C') of the product itemid, as pr_copybom does.
CREATE PROCEDURE pr_copycustbom(coid INT, boid INT, bomid BIGINT, type VARCHAR(10), userid INT, itemid INT)
BEGIN
  CALL pr_copybom(coid, boid, bomid, 'C', userid, itemid);
END //

-- The active BOMs that take the item as a component, with the quantity each takes.
CREATE PROCEDURE pr_usageofiteminbom(coid INT, boid INT, itemid INT)
BEGIN
  SELECT b.id AS bomid, b.productid, i.itemcode, i.itemname, b.type, b.version, d.quantity, d.unit
    FROM bomdetail d JOIN bomheader b ON b.id = d.bomid LEFT JOIN itemmaster i ON i.id = b.productid
   WHERE d.cid = itemid AND b.isactive = 1 AND (IFNULL(coid, 0) = 0 OR b.coid = coid)
   ORDER BY i.itemname;
END //

-- The tree of the item through the BOMs, one row a node: bomid, parentitemid, level, parentid, id, itemname, itemcode (the controller
-- reads [1], [4], [5], [6] by position and level, parentid by name), then the item, the quantity per unit of the top item and the unit.
CREATE PROCEDURE pr_explodeBOM(coid INT, boid INT, itemid INT)
BEGIN
  CALL pr_explode_into_tmp(itemid, NULL);
  SELECT x.bomid, x.parentitemid, x.level, x.parentid, x.id, i.itemname, i.itemcode, x.itemid, x.qty AS quantity, x.unit
    FROM tmp_explode x LEFT JOIN itemmaster i ON i.id = x.itemid ORDER BY x.id;
  DROP TEMPORARY TABLE tmp_explode;
END //

-- The explosion of the BOM bomid as a flat list: every component at every level with its quantity per unit of the product.
CREATE PROCEDURE pr_explodeBOM_bomid_wise(coid INT, boid INT, bomid INT)
BEGIN
  CALL pr_explode_into_tmp(NULL, bomid);
  SELECT x.level, x.id, x.parentid, x.parentitemid, p.itemname AS parentitemname, x.itemid, i.itemcode, i.itemname, x.lineqty AS quantityperparent,
         x.qty AS quantity, x.unit, u.name AS unitname, x.brandid, x.bomid AS childbomid
    FROM tmp_explode x LEFT JOIN itemmaster i ON i.id = x.itemid LEFT JOIN itemmaster p ON p.id = x.parentitemid LEFT JOIN db_masters.uom u ON u.id = x.unit
   WHERE x.level > 0 ORDER BY x.id;
  DROP TEMPORARY TABLE tmp_explode;
END //

-- Reads the component rows of bomdetail into tmp_d (the caller drops it); pr_savebom and db_production.pr_savebom_prodreq read them so.
CREATE PROCEDURE pr_readbomdetail(bomdetail LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_d AS
    SELECT NULLIF(j.pid, '') AS pid, NULLIF(j.cid, '') AS cid, NULLIF(j.unit, '') AS unit, NULLIF(j.quantity, '') AS quantity,
           NULLIF(j.tolerance, '') AS tolerance, NULLIF(j.brandid, '') AS brandid, NULLIF(j.wastagequantity, '') AS wastagequantity,
           NULLIF(j.wastagepercent, '') AS wastagepercent, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid,
           NULLIF(j.componentweight, '') AS componentweight, j.rmtype, NULLIF(j.length, '') AS length, NULLIF(j.width, '') AS width
      FROM JSON_TABLE(bomdetail, '$[*]' COLUMNS(
             pid VARCHAR(20) PATH '$.pid', cid VARCHAR(20) PATH '$.cid', unit VARCHAR(20) PATH '$.unit', quantity VARCHAR(30) PATH '$.quantity',
             tolerance VARCHAR(30) PATH '$.tolerance', brandid VARCHAR(20) PATH '$.brandid', wastagequantity VARCHAR(30) PATH '$.wastagequantity',
             wastagepercent VARCHAR(30) PATH '$.wastagepercent', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             componentweight VARCHAR(30) PATH '$.componentweight', rmtype VARCHAR(50) PATH '$.rmtype', length VARCHAR(30) PATH '$.length',
             width VARCHAR(30) PATH '$.width')) j;
END //

-- statementtype Insert adds the BOM (one row of bomheader, of type, 'S' when not given) with its components; Update revises the BOM
-- that the row's bomid names: its lines are replaced and its version goes up by one. A product has one active BOM of a type, and is not
-- its own component. Answers id, version and a message (id 0 when nothing was saved).
CREATE PROCEDURE pr_savebom(statementtype VARCHAR(20), userid INT, bomheader LONGTEXT, bomdetail LONGTEXT, type VARCHAR(10))
BEGIN
  DECLARE v_id INT;
  DECLARE v_product INT;
  DECLARE v_type VARCHAR(10) DEFAULT IFNULL(NULLIF(type, ''), 'S');
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_h AS
    SELECT NULLIF(j.bomid, '') AS bomid, NULLIF(j.productid, '') AS productid, j.revisedreason, NULLIF(j.amendedby, '') AS amendedby,
           NULLIF(j.amendedon, '') AS amendedon, j.amendentmentreason, NULLIF(j.confirmedby, '') AS confirmedby, NULLIF(j.confirmedon, '') AS confirmedon,
           NULLIF(j.approvedby, '') AS approvedby, NULLIF(j.approvedon, '') AS approvedon, j.remarks, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid,
           j.drawingno, NULLIF(j.batchsize, '') AS batchsize, NULLIF(j.bomcategoryid, '') AS bomcategoryid
      FROM JSON_TABLE(bomheader, '$[*]' COLUMNS(
             bomid VARCHAR(20) PATH '$.bomid', productid VARCHAR(20) PATH '$.productid', revisedreason VARCHAR(500) PATH '$.revisedreason',
             amendedby VARCHAR(20) PATH '$.amendedby', amendedon VARCHAR(30) PATH '$.amendedon', amendentmentreason VARCHAR(500) PATH '$.amendentmentreason',
             confirmedby VARCHAR(20) PATH '$.confirmedby', confirmedon VARCHAR(30) PATH '$.confirmedon', approvedby VARCHAR(20) PATH '$.approvedby',
             approvedon VARCHAR(30) PATH '$.approvedon', remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             drawingno VARCHAR(100) PATH '$.drawingno', batchsize VARCHAR(30) PATH '$.batchsize', bomcategoryid VARCHAR(20) PATH '$.bomcategoryid')) j LIMIT 1;
  CALL pr_readbomdetail(bomdetail);
  SELECT t.bomid, t.productid INTO v_id, v_product FROM tmp_h t;
  IF IFNULL(v_product, 0) = 0 THEN
    SET v_msg = 'Product is required';
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_d) OR EXISTS (SELECT 1 FROM tmp_d d WHERE d.cid IS NULL OR IFNULL(d.quantity, 0) <= 0) THEN
    SET v_msg = 'Every component needs a quantity above zero';
  ELSEIF EXISTS (SELECT 1 FROM tmp_d d WHERE d.cid = v_product) THEN
    SET v_msg = 'A product cannot be its own component';
  ELSEIF statementtype = 'Insert' AND EXISTS (SELECT 1 FROM bomheader b WHERE b.productid = v_product AND b.type = v_type AND b.isactive = 1) THEN
    SET v_msg = 'BOM already exists for this item';
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM bomheader b WHERE b.id = v_id) THEN
    SET v_msg = 'BOM not found';
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SET v_msg = CONCAT('Unknown statement type ', statementtype);
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, NULL AS version, v_msg AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO bomheader (productid, type, version, createdby, amendedby, amendedon, amendentmentreason, confirmedby, confirmedon, approvedby,
                             approvedon, remarks, coid, boid, drawingno, batchsize, bomcategoryid)
        SELECT t.productid, v_type, 1, userid, t.amendedby, t.amendedon, t.amendentmentreason, t.confirmedby, t.confirmedon, t.approvedby, t.approvedon,
               t.remarks, t.coid, t.boid, t.drawingno, t.batchsize, t.bomcategoryid
          FROM tmp_h t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE bomheader b JOIN tmp_h t
         SET b.productid = t.productid, b.version = b.version + 1, b.revisedby = userid, b.revisedon = NOW(), b.revisedreason = t.revisedreason,
             b.amendedby = t.amendedby, b.amendedon = t.amendedon, b.amendentmentreason = t.amendentmentreason, b.confirmedby = t.confirmedby,
             b.confirmedon = t.confirmedon, b.approvedby = t.approvedby, b.approvedon = t.approvedon, b.remarks = t.remarks, b.drawingno = t.drawingno,
             b.batchsize = t.batchsize, b.bomcategoryid = t.bomcategoryid
       WHERE b.id = v_id;
      DELETE d FROM bomdetail d WHERE d.bomid = v_id;
    END IF;
    INSERT INTO bomdetail (bomid, pid, cid, unit, quantity, tolerance, brandid, wastagequantity, wastagepercent, coid, boid, componentweight, rmtype, length, width)
      SELECT v_id, IFNULL(d.pid, v_product), d.cid, d.unit, d.quantity, d.tolerance, d.brandid, d.wastagequantity, d.wastagepercent, d.coid, d.boid,
             d.componentweight, d.rmtype, d.length, d.width
        FROM tmp_d d;
    SELECT b.id, b.version, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message FROM bomheader b WHERE b.id = v_id;
  END IF;
  DROP TEMPORARY TABLE tmp_h;
  DROP TEMPORARY TABLE tmp_d;
END //

DELIMITER ;
