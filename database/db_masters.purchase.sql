-- db_masters purchase: the follow-up notes that the PO plan (PODetails) keeps against a PO: a status and a description.

CREATE TABLE poplanstatus (id INT AUTO_INCREMENT PRIMARY KEY, orderid INT NOT NULL, orderno VARCHAR(20), status VARCHAR(50), description VARCHAR(1000),
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

DELIMITER //

-- A note on the PO orderid (or the PO numbered orderno when orderid is blank).
CREATE PROCEDURE pr_SavePODetails(coid INT, boid INT, userid INT, status VARCHAR(50), orderid VARCHAR(20), Description VARCHAR(1000), orderno VARCHAR(20))
BEGIN
  DECLARE v_id INT DEFAULT (SELECT h.id FROM db_mm.poheader h
                             WHERE IF(IFNULL(orderid, '') IN ('', '0'), h.ordernumber = orderno, h.id = orderid) ORDER BY h.id DESC LIMIT 1);
  IF v_id IS NULL THEN
    SELECT 0 AS id, 'PO not found' AS message;
  ELSEIF IFNULL(status, '') = '' THEN
    SELECT 0 AS id, 'Status is required' AS message;
  ELSE
    INSERT INTO poplanstatus (orderid, orderno, status, description, coid, boid, createdby)
      SELECT v_id, h.ordernumber, status, Description, coid, boid, userid FROM db_mm.poheader h WHERE h.id = v_id;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
END //

DELIMITER ;
