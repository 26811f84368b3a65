-- db_mm, supplier-wise pending orders (production's purchase report) over the purchase orders (poheader, podetail of the purchase module).

DELIMITER //

-- The lines of the open, uncancelled purchase orders still to be received, supplier by supplier (one supplier when suplid is given).
CREATE PROCEDURE reports_supplierwisependingorders(coid INT, boid INT, suplid INT)
BEGIN
  SELECT h.suplid, IFNULL(p.name, h.suplname) AS suplname, h.id AS orderid, h.ordernumber, h.orderdate, d.itemid, i.itemcode,
         IFNULL(i.itemname, d.itemname) AS itemname, d.itemuom, d.orderedquantity, d.receivedquantity,
         d.orderedquantity - d.receivedquantity AS pendingquantity, d.itemrate, ROUND((d.orderedquantity - d.receivedquantity) * IFNULL(d.itemrate, 0), 2) AS pendingvalue
    FROM poheader h JOIN podetail d ON d.orderid = h.id LEFT JOIN db_masters.party p ON p.id = h.suplid LEFT JOIN itemmaster i ON i.id = d.itemid
   WHERE h.coid <=> coid AND (IFNULL(boid, 0) = 0 OR h.boid = boid) AND (IFNULL(suplid, 0) = 0 OR h.suplid = suplid)
     AND h.isclosed = 0 AND h.iscancelled = 0 AND d.orderedquantity > d.receivedquantity
   ORDER BY IFNULL(p.name, h.suplname), h.orderdate, h.id, d.id;
END //

DELIMITER ;
