-- db_accounts, purchase vouchers of GRNs: written when a GRN's bill is passed (db_mm.pr_savegrn BillPassing),
-- amended and confirmed by the accounts department.

CREATE TABLE purchasevoucher (
  id INT AUTO_INCREMENT PRIMARY KEY, grnid INT NOT NULL, accountid INT, drcr CHAR(1) NOT NULL, amount DECIMAL(18,2), narration VARCHAR(500),
  coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);

DELIMITER //

-- Changes the account, amount and narration of voucher lines (rows of purchaseEdit by id) of vouchers not yet confirmed.
CREATE PROCEDURE pr_AmendPurchaseVoucher(userid INT, coid INT, boid INT, fyid INT, accesstoken VARCHAR(500), data LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_pv;
  CREATE TEMPORARY TABLE tmp_pv AS
    SELECT j.id, NULLIF(j.accountid, 0) AS accountid, NULLIF(j.amount, '') + 0 AS amount, j.narration
      FROM JSON_TABLE(IFNULL(data, '[]'), '$[*]' COLUMNS(id INT PATH '$.id', accountid INT PATH '$.accountid', amount VARCHAR(30) PATH '$.amount',
                                                       narration VARCHAR(500) PATH '$.narration')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_pv) OR EXISTS (SELECT 1 FROM tmp_pv t LEFT JOIN purchasevoucher v ON v.id = t.id WHERE v.id IS NULL) THEN
    SELECT 0 AS id, 'Voucher line not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_pv t JOIN purchasevoucher v ON v.id = t.id JOIN db_mm.grn g ON g.id = v.grnid WHERE g.voucherconfirmed = 1) THEN
    SELECT 0 AS id, 'Voucher already confirmed' AS message;
  ELSE
    UPDATE purchasevoucher v JOIN tmp_pv t ON t.id = v.id
       SET v.accountid = IFNULL(t.accountid, v.accountid), v.amount = IFNULL(t.amount, v.amount), v.narration = IFNULL(t.narration, v.narration),
           v.modifiedby = userid, v.modifiedon = NOW();
    SELECT (SELECT MIN(v.grnid) FROM purchasevoucher v JOIN tmp_pv t ON t.id = v.id) AS id, 'Voucher updated' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_pv;
END //

-- Confirms the purchase voucher of a GRN when its debits equal its credits.
CREATE PROCEDURE pr_PurchaseVoucherConfirmation(coid INT, boid INT, fyid INT, grnid BIGINT, subtrantype BIGINT, accesstoken VARCHAR(500))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM purchasevoucher v WHERE v.grnid = grnid) THEN
    SELECT 0 AS id, 'No purchase voucher for this GRN' AS message;
  ELSEIF EXISTS (SELECT 1 FROM db_mm.grn g WHERE g.id = grnid AND g.voucherconfirmed = 1) THEN
    SELECT 0 AS id, 'Voucher already confirmed' AS message;
  ELSEIF (SELECT SUM(IF(v.drcr = 'D', v.amount, -v.amount)) FROM purchasevoucher v WHERE v.grnid = grnid) <> 0 THEN
    SELECT 0 AS id, 'Debits and credits of the voucher differ' AS message;
  ELSE
    UPDATE db_mm.grn g SET g.voucherconfirmed = 1, g.voucherconfirmedon = NOW() WHERE g.id = grnid;
    SELECT grnid AS id, 'Voucher confirmed' AS message;
  END IF;
END //

DELIMITER ;
