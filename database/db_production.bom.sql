-- db_production, BOMs for production requests: the BOM a production request works to, made here or copied from the product's BOM
-- of db_mm (pr_copybom_prodreq); a product may have several, each the next version.

CREATE TABLE bomheader (
  id INT AUTO_INCREMENT PRIMARY KEY, productid INT NOT NULL, type VARCHAR(10), version INT NOT NULL DEFAULT 1, sourcebomid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, revisedby INT, revisedon DATETIME, revisedreason VARCHAR(500), amendedby INT,
  amendedon DATETIME, amendentmentreason VARCHAR(500), confirmedby INT, confirmedon DATETIME, approvedby INT, approvedon DATETIME,
  deactivatedby INT, deactivatedon DATETIME, remarks VARCHAR(500), coid INT, boid INT, drawingno VARCHAR(100), batchsize DECIMAL(18,4),
  bomcategoryid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE bomdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, bomid INT NOT NULL, pid INT, cid INT NOT NULL, unit INT, quantity DECIMAL(18,6), tolerance DECIMAL(18,4),
  brandid INT, wastagequantity DECIMAL(18,4), wastagepercent DECIMAL(9,4), coid INT, boid INT, componentweight DECIMAL(18,4), rmtype VARCHAR(50),
  length DECIMAL(18,4), width DECIMAL(18,4));

DELIMITER //

-- A page of the production-request BOMs (type: of that type; product name or code LIKE search), then the count.
CREATE PROCEDURE pr_getbomlist_prodreq(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), type VARCHAR(10),
  search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * v_size;
  SELECT SQL_CALC_FOUND_ROWS b.id AS bomid, b.productid, i.itemcode, i.itemname, b.type, b.version, b.sourcebomid, b.drawingno, b.batchsize, b.remarks,
         (SELECT COUNT(*) FROM bomdetail d WHERE d.bomid = b.id) AS components, b.createdon
    FROM bomheader b LEFT JOIN db_mm.itemmaster i ON i.id = b.productid
   WHERE b.isactive = 1 AND (IFNULL(coid, 0) = 0 OR b.coid = coid) AND (IFNULL(type, '') = '' OR b.type = type)
     AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR i.itemcode LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemname', i.itemname, LPAD(b.id, 10, '0')), NULL) DESC, IF(sort = 'itemname', i.itemname, LPAD(b.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The production-request BOM with its product, then its components.
CREATE PROCEDURE pr_getbomdata_prodreq(coid INT, boid INT, bomid INT, type VARCHAR(10))
BEGIN
  SELECT b.id AS bomid, b.productid, i.itemcode, i.itemname, b.type, b.version, b.sourcebomid, b.createdby, b.createdon, b.revisedby, b.revisedon,
         b.revisedreason, b.amendedby, b.amendedon, b.amendentmentreason, b.confirmedby, b.confirmedon, b.approvedby, b.approvedon, b.remarks, b.coid,
         b.boid, b.drawingno, b.batchsize, b.bomcategoryid
    FROM bomheader b LEFT JOIN db_mm.itemmaster i ON i.id = b.productid WHERE b.id = bomid;
  SELECT d.id, d.bomid, d.pid, d.cid, i.itemcode, i.itemname, d.unit, d.quantity, d.tolerance, d.brandid, d.wastagequantity, d.wastagepercent, d.coid,
         d.boid, d.componentweight, d.rmtype, d.length, d.width
    FROM bomdetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.cid WHERE d.bomid = bomid ORDER BY d.id;
END //

-- statementtype Insert adds a BOM of type ('S' when not given) for the product (the product's next version); Update replaces the lines of the BOM the row's bomid
-- names. Answers id, version and a message (id 0 when nothing was saved).
CREATE PROCEDURE pr_savebom_prodreq(statementtype VARCHAR(20), userid INT, bomheader LONGTEXT, bomdetail LONGTEXT, type VARCHAR(10))
BEGIN
  DECLARE v_id INT;
  DECLARE v_product INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_h AS
    SELECT NULLIF(j.bomid, '') AS bomid, NULLIF(j.productid, '') AS productid, j.revisedreason, j.remarks, NULLIF(j.coid, '') AS coid,
           NULLIF(j.boid, '') AS boid, j.drawingno, NULLIF(j.batchsize, '') AS batchsize, NULLIF(j.bomcategoryid, '') AS bomcategoryid
      FROM JSON_TABLE(bomheader, '$[*]' COLUMNS(
             bomid VARCHAR(20) PATH '$.bomid', productid VARCHAR(20) PATH '$.productid', revisedreason VARCHAR(500) PATH '$.revisedreason',
             remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', drawingno VARCHAR(100) PATH '$.drawingno',
             batchsize VARCHAR(30) PATH '$.batchsize', bomcategoryid VARCHAR(20) PATH '$.bomcategoryid')) j LIMIT 1;
  CALL db_mm.pr_readbomdetail(bomdetail);
  SELECT t.bomid, t.productid INTO v_id, v_product FROM tmp_h t;
  IF IFNULL(v_product, 0) = 0 THEN
    SET v_msg = 'Product is required';
  ELSEIF NOT EXISTS (SELECT 1 FROM db_mm.tmp_d) OR EXISTS (SELECT 1 FROM db_mm.tmp_d d WHERE d.cid IS NULL OR IFNULL(d.quantity, 0) <= 0) THEN
    SET v_msg = 'Every component needs a quantity above zero';
  ELSEIF EXISTS (SELECT 1 FROM db_mm.tmp_d d WHERE d.cid = v_product) THEN
    SET v_msg = 'A product cannot be its own component';
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM bomheader b WHERE b.id = v_id) THEN
    SET v_msg = 'BOM not found';
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SET v_msg = CONCAT('Unknown statement type ', statementtype);
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, NULL AS version, v_msg AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO bomheader (productid, type, version, createdby, remarks, coid, boid, drawingno, batchsize, bomcategoryid)
        SELECT t.productid, IFNULL(NULLIF(type, ''), 'S'), (SELECT IFNULL(MAX(b.version), 0) + 1 FROM bomheader b WHERE b.productid = v_product), userid, t.remarks, t.coid,
               t.boid, t.drawingno, t.batchsize, t.bomcategoryid
          FROM tmp_h t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE bomheader b JOIN tmp_h t
         SET b.revisedby = userid, b.revisedon = NOW(), b.revisedreason = t.revisedreason, b.remarks = t.remarks, b.drawingno = t.drawingno,
             b.batchsize = t.batchsize, b.bomcategoryid = t.bomcategoryid
       WHERE b.id = v_id;
      DELETE d FROM bomdetail d WHERE d.bomid = v_id;
    END IF;
    INSERT INTO bomdetail (bomid, pid, cid, unit, quantity, tolerance, brandid, wastagequantity, wastagepercent, coid, boid, componentweight, rmtype, length, width)
      SELECT v_id, IFNULL(d.pid, v_product), d.cid, d.unit, d.quantity, d.tolerance, d.brandid, d.wastagequantity, d.wastagepercent, d.coid, d.boid,
             d.componentweight, d.rmtype, d.length, d.width
        FROM db_mm.tmp_d d;
    SELECT b.id, b.version, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message FROM bomheader b WHERE b.id = v_id;
  END IF;
  DROP TEMPORARY TABLE tmp_h;
  DROP TEMPORARY TABLE db_mm.tmp_d;
END //

-- Copies the product BOM bomid of db_mm, lines and all, into a new production-request BOM for the product itemid (the BOM's own
-- product when 0). Answers id, version and a message (id 0: nothing copied).
CREATE PROCEDURE pr_copybom_prodreq(coid INT, boid INT, bomid BIGINT, type VARCHAR(10), userid INT, itemid INT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_product INT;
  SELECT IF(IFNULL(itemid, 0) = 0, b.productid, itemid) INTO v_product FROM db_mm.bomheader b WHERE b.id = bomid;
  IF IFNULL(v_product, 0) = 0 THEN
    SELECT 0 AS id, NULL AS version, 'BOM not found' AS message;
  ELSE
    INSERT INTO bomheader (productid, type, version, sourcebomid, createdby, remarks, coid, boid, drawingno, batchsize, bomcategoryid)
      SELECT v_product, IFNULL(NULLIF(type, ''), b.type), (SELECT IFNULL(MAX(p.version), 0) + 1 FROM bomheader p WHERE p.productid = v_product), b.id,
             userid, b.remarks, IFNULL(coid, b.coid), IFNULL(boid, b.boid), b.drawingno, b.batchsize, b.bomcategoryid
        FROM db_mm.bomheader b WHERE b.id = bomid;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO bomdetail (bomid, pid, cid, unit, quantity, tolerance, brandid, wastagequantity, wastagepercent, coid, boid, componentweight, rmtype, length, width)
      SELECT v_id, IF(d.pid = h.productid, v_product, d.pid), d.cid, d.unit, d.quantity, d.tolerance, d.brandid, d.wastagequantity, d.wastagepercent,
             d.coid, d.boid, d.componentweight, d.rmtype, d.length, d.width
        FROM db_mm.bomdetail d JOIN db_mm.bomheader h ON h.id = d.bomid WHERE d.bomid = bomid ORDER BY d.id;
    SELECT b.id, b.version, 'Copied successfully' AS message FROM bomheader b WHERE b.id = v_id;
  END IF;
END //

DELIMITER ;
