-- The stock ledger report of SOPReports (stockledger, stockledger1, stockledger2) over the stock movements in stockledger.

DELIMITER //

-- The items (the ids in the comma list itemid, or every item that moved), then their movements from fromdate to todate in the store
-- (every store when storeid is not given): an opening line with the balance before fromdate, then each movement with the running balance.
CREATE PROCEDURE pr_stockledger(coid INT, boid INT, fyid INT, itemid VARCHAR(4000), fromdate DATE, todate DATE, userid INT, accesstoken VARCHAR(500),
  storeid INT)
BEGIN
  DECLARE v_from DATE DEFAULT IFNULL(fromdate, '1900-01-01');
  DECLARE v_to DATE DEFAULT IFNULL(todate, '9999-12-31');
  DROP TEMPORARY TABLE IF EXISTS tmp_moves;
  CREATE TEMPORARY TABLE tmp_moves AS
    SELECT s.id, s.itemid, s.trandate, s.trantype, s.tranid, s.tranno, s.arno, s.qty
      FROM stockledger s
     WHERE (IFNULL(coid, 0) = 0 OR s.coid = coid OR s.coid IS NULL) AND (IFNULL(storeid, 0) = 0 OR s.storeid = storeid)
       AND (IFNULL(itemid, '') = '' OR FIND_IN_SET(s.itemid, REPLACE(itemid, ' ', ''))) AND IFNULL(s.trandate, v_from) <= v_to;
  SELECT i.id, i.itemcode, i.itemname, i.oldcode, i.openingrate, ru.name AS receivingunit, iu.name AS issuingunit
    FROM itemmaster i LEFT JOIN db_masters.uom ru ON ru.id = i.receivingunitid LEFT JOIN db_masters.uom iu ON iu.id = i.issuingunitid
   WHERE (IFNULL(itemid, '') <> '' AND FIND_IN_SET(i.id, REPLACE(itemid, ' ', ''))) OR (IFNULL(itemid, '') = '' AND i.id IN (SELECT m.itemid FROM tmp_moves m))
   ORDER BY i.itemname;
  SELECT l.id, l.itemid, l.stkdate, l.reference, l.refid, l.trntypeid, l.arnumber, l.particular, l.receiptqty, l.issueqty,
         SUM(l.receiptqty - l.issueqty) OVER (PARTITION BY l.itemid ORDER BY l.stkdate, l.id) AS balanceqty
    FROM (SELECT 0 AS id, m.itemid, v_from AS stkdate, 'Opening' AS reference, NULL AS refid, 'OPENING' AS trntypeid, NULL AS arnumber,
                 'Opening balance' AS particular, GREATEST(SUM(m.qty), 0) AS receiptqty, GREATEST(-SUM(m.qty), 0) AS issueqty
            FROM tmp_moves m WHERE IFNULL(m.trandate, v_from) < v_from GROUP BY m.itemid
          UNION ALL
          SELECT m.id, m.itemid, IFNULL(m.trandate, v_from), IFNULL(m.tranno, CONCAT(m.trantype, ' ', IFNULL(m.tranid, ''))), m.tranid, m.trantype, m.arno,
                 m.trantype, GREATEST(m.qty, 0), GREATEST(-m.qty, 0)
            FROM tmp_moves m WHERE IFNULL(m.trandate, v_from) >= v_from) l
   ORDER BY l.itemid, l.stkdate, l.id;
  DROP TEMPORARY TABLE tmp_moves;
END //

DELIMITER ;
