-- db_mktg, sales: the day-wise activity register of the sales jobs.

DELIMITER //

-- What sales did day by day in fromdate..todate (by the user userid, if given): customer calls, orders taken, submitted and confirmed,
-- dispatch advices made and accepted, receipts booked, work orders and IRDs made; then the count and amount a day and activity.
CREATE PROCEDURE reports_daywiseactivityregister(coid INT, boid INT, fyid INT, userid INT, fromdate DATE, todate DATE)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_sact AS
    SELECT c.dated AS activitydate, 'Customer call' AS activity, c.id AS refid, CAST(c.id AS CHAR) AS refno, p.name AS party, c.projectionvalue AS amount,
           c.createdby AS byuser, c.coid FROM db_masters.customercalling c LEFT JOIN db_masters.party p ON p.id = c.customerid
    UNION ALL SELECT o.createdon, 'Order taken', o.id, o.oano, o.customername, o.orderamt, o.createdby, o.coid FROM db_sop.customerorder o
    UNION ALL SELECT DATE(o.submittedon), 'Order submitted', o.id, o.oano, o.customername, o.orderamt, o.submittedby, o.coid FROM db_sop.customerorder o WHERE o.submittedon IS NOT NULL
    UNION ALL SELECT DATE(o.prdnconfirmedon), 'Order confirmed', o.id, o.oano, o.customername, o.orderamt, o.prdnconfirmedby, o.coid FROM db_sop.customerorder o WHERE o.prdnconfirmedon IS NOT NULL
    UNION ALL SELECT d.createdon, 'Dispatch advice made', d.id, d.dano, d.customername, NULL, d.createdby, d.coid FROM db_sop.dispatchadvice d
    UNION ALL SELECT DATE(d.acceptedon), 'Dispatch advice accepted', d.id, d.dano, d.customername, NULL, d.acceptedby, d.coid FROM db_sop.dispatchadvice d WHERE d.acceptedon IS NOT NULL
    UNION ALL SELECT l.dated, 'Receipt booked', l.id, l.refno, p.name, l.amount, l.createdby, l.coid FROM db_sop.custledger l LEFT JOIN db_masters.party p ON p.id = l.customerid
    UNION ALL SELECT w.createdon, 'Sales work order made', w.id, w.swono, NULL, NULL, w.createdby, w.coid FROM db_sop.saleworkorder w
    UNION ALL SELECT r.createdon, 'IRD made', r.id, r.irdno, p.name, NULL, r.createdby, r.coid FROM db_sop.ird r LEFT JOIN db_masters.party p ON p.id = r.customerid;
  DELETE t FROM tmp_sact t
   WHERE NOT ((IFNULL(coid, 0) = 0 OR IFNULL(t.coid, coid) = coid) AND (IFNULL(userid, 0) = 0 OR t.byuser = userid)
              AND (fromdate IS NULL OR t.activitydate >= fromdate) AND (todate IS NULL OR t.activitydate <= todate));
  SELECT DATE_FORMAT(t.activitydate, '%Y-%m-%d') AS activitydate, t.activity, t.refid, t.refno, t.party, t.amount, u.name AS username
    FROM tmp_sact t LEFT JOIN db_general.users u ON u.id = t.byuser ORDER BY t.activitydate, t.activity, t.refno;
  SELECT DATE_FORMAT(t.activitydate, '%Y-%m-%d') AS activitydate, t.activity, COUNT(*) AS count, SUM(t.amount) AS amount
    FROM tmp_sact t GROUP BY t.activitydate, t.activity ORDER BY t.activitydate, t.activity;
  DROP TEMPORARY TABLE tmp_sact;
END //

DELIMITER ;
