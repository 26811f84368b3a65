-- db_general purchase: the look-ups and lists of the PO plan (GalsaTo.BusinessLayer.POData.PODetails), over the POs of db_mm.

DELIMITER //

-- The state of a PO as the PO plan shows and filters it.
CREATE FUNCTION fn_postatus(p_orderid INT) RETURNS VARCHAR(20) READS SQL DATA
BEGIN
  RETURN (SELECT CASE WHEN h.iscancelled = 1 THEN 'Cancelled' WHEN h.isclosed = 1 THEN 'Closed' WHEN h.ispassed = 0 THEN 'Pending'
                      WHEN SUM(d.receivedquantity) >= SUM(d.orderedquantity) THEN 'Received' WHEN SUM(d.receivedquantity) > 0 THEN 'Part received'
                      ELSE 'Passed' END
            FROM db_mm.poheader h LEFT JOIN db_mm.podetail d ON d.orderid = h.id WHERE h.id = p_orderid GROUP BY h.id);
END //

CREATE PROCEDURE pr_companybranches(coid INT)
BEGIN
  SELECT b.id AS boid, b.name AS branchname, b.coid, c.name AS companyname FROM branch b JOIN company c ON c.id = b.coid
   WHERE IFNULL(coid, 0) = 0 OR b.coid = coid ORDER BY b.coid, b.id;
END //

CREATE PROCEDURE pr_poststus()
BEGIN
  SELECT 'Pending' AS status UNION ALL SELECT 'Passed' UNION ALL SELECT 'Part received' UNION ALL SELECT 'Received'
  UNION ALL SELECT 'Closed' UNION ALL SELECT 'Cancelled';
END //

CREATE PROCEDURE pr_POPreparedByUsers()
BEGIN
  SELECT DISTINCT u.id AS userid, u.name AS username FROM db_mm.poheader h JOIN users u ON u.id = h.createdby ORDER BY u.name;
END //

-- POs page by page with their state and latest plan note (postatus: a state of pr_poststus; userid: who prepared them), then the count.
CREATE PROCEDURE pr_PlanPoPopulate(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
  postatus VARCHAR(20), userid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS orderid, h.ordernumber AS orderno, DATE_FORMAT(h.orderdate, '%Y-%m-%d') AS orderdate, h.suplid, h.suplname,
         h.poamount, fn_postatus(h.id) AS postatus, u.name AS preparedby,
         (SELECT s.status FROM db_masters.poplanstatus s WHERE s.orderid = h.id ORDER BY s.id DESC LIMIT 1) AS planstatus,
         (SELECT s.description FROM db_masters.poplanstatus s WHERE s.orderid = h.id ORDER BY s.id DESC LIMIT 1) AS description
    FROM db_mm.poheader h LEFT JOIN users u ON u.id = h.createdby
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid) AND (IFNULL(userid, 0) = 0 OR h.createdby = userid)
     AND (IFNULL(postatus, '') = '' OR fn_postatus(h.id) = postatus)
     AND (IFNULL(search, '') = '' OR h.ordernumber LIKE CONCAT('%', search, '%') OR h.suplname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', IF(sort = 'suplname', h.suplname, LPAD(h.ordernumber, 10, '0')), NULL),
            IF(sort = 'suplname', h.suplname, LPAD(h.ordernumber, 10, '0')) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The items of a PO (orderid, or the PO numbered orderno) with what is still to come, then its plan notes.
CREATE PROCEDURE pr_PoItemsPopulate(orderid INT, orderno INT)
BEGIN
  DECLARE v_id INT DEFAULT (SELECT h.id FROM db_mm.poheader h WHERE IF(IFNULL(orderid, 0) = 0, h.ordernumber = orderno, h.id = orderid)
                             ORDER BY h.id DESC LIMIT 1);
  SELECT d.orderid, d.itemid, i.itemcode, IFNULL(d.itemname, i.itemname) AS itemname, d.orderedquantity, d.receivedquantity,
         GREATEST(d.orderedquantity - d.receivedquantity, 0) AS pendingquantity, d.itemrate,
         DATE_FORMAT((SELECT MIN(s.deliverydate) FROM db_mm.podeliveryschedule s WHERE s.orderid = d.orderid AND s.itemid = d.itemid), '%Y-%m-%d') AS deliverydate
    FROM db_mm.podetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.orderid = v_id ORDER BY d.id;
  SELECT s.id, s.orderid, s.orderno, s.status, s.description, u.name AS createdby, s.createdon
    FROM db_masters.poplanstatus s LEFT JOIN users u ON u.id = s.createdby WHERE s.orderid = v_id ORDER BY s.id;
END //

DELIMITER ;
