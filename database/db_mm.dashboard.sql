-- db_mm, marketing dashboard: the sales charts computed from the enquiries, quotations, PIs (db_mktg) and
-- customer orders (db_sop.customerorder). Columns by position: label, count, colour, hover colour; the bar chart's four
-- tables have one row a month (January..December of the current year), column 0 the count.

DELIMITER //

-- The enquiries of the company by status.
CREATE PROCEDURE pr_getsaledashboarddata(coid INT, boid INT, userid BIGINT)
BEGIN
  SELECT s.name AS label, (SELECT COUNT(*) FROM db_mktg.enqheader h WHERE h.enqstatus = s.id AND h.coid <=> coid) AS cnt,
         s.colorcode, s.hovercolor
    FROM db_mktg.enqstatus s ORDER BY s.id;
END //

-- The quotations of the company by status (Open, Submitted, Approved, Rejected, PI, Ordered).
CREATE PROCEDURE pr_getsaledashboardstatuswise(coid INT, boid INT, userid BIGINT)
BEGIN
  SELECT x.label, (SELECT COUNT(*) FROM db_mktg.quoteheader q WHERE q.orderstatus = x.label AND q.coid <=> coid) AS cnt, x.colorcode, x.hovercolor
    FROM (SELECT 1 AS n, 'Open' AS label, '#36A2EB' AS colorcode, '#5AB4F0' AS hovercolor UNION ALL SELECT 2, 'Submitted', '#FFCE56', '#FFD878'
          UNION ALL SELECT 3, 'Approved', '#4BC0C0', '#6FD0D0' UNION ALL SELECT 4, 'Rejected', '#FF6384', '#FF8AA3'
          UNION ALL SELECT 5, 'PI', '#9966FF', '#B08AFF' UNION ALL SELECT 6, 'Ordered', '#2E7D32', '#4CAF50') x
   ORDER BY x.n;
END //

-- Enquiries, quotations, PIs and customer orders of each month of the current year.
CREATE PROCEDURE pr_getsaledashboardenquires(coid INT, boid INT, userid BIGINT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_months;
  CREATE TEMPORARY TABLE tmp_months (m INT PRIMARY KEY);
  INSERT INTO tmp_months VALUES (1), (2), (3), (4), (5), (6), (7), (8), (9), (10), (11), (12);
  SELECT (SELECT COUNT(*) FROM db_mktg.enqheader h WHERE h.coid <=> coid AND YEAR(h.enqdate) = YEAR(CURDATE()) AND MONTH(h.enqdate) = t.m) AS enquiries
    FROM tmp_months t ORDER BY t.m;
  SELECT (SELECT COUNT(*) FROM db_mktg.quoteheader q WHERE q.coid <=> coid AND YEAR(q.quotedate) = YEAR(CURDATE()) AND MONTH(q.quotedate) = t.m) AS quotes
    FROM tmp_months t ORDER BY t.m;
  SELECT (SELECT COUNT(*) FROM db_mktg.quotepi p WHERE p.coid <=> coid AND YEAR(p.pidate) = YEAR(CURDATE()) AND MONTH(p.pidate) = t.m) AS pis
    FROM tmp_months t ORDER BY t.m;
  SELECT (SELECT COUNT(*) FROM db_sop.customerorder o WHERE o.coid <=> coid AND YEAR(o.oadate) = YEAR(CURDATE()) AND MONTH(o.oadate) = t.m) AS orders
    FROM tmp_months t ORDER BY t.m;
  DROP TEMPORARY TABLE tmp_months;
END //

DELIMITER ;
