-- db_general: the customer pick list of every screen.
DELIMITER //

-- A page of the active customers (name or code LIKE search), then the total count.
CREATE PROCEDURE pr_getCustomerSpAll(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, userid INT, sort VARCHAR(50),
                                     sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.name, p.vendorcode, p.gstin, p.newcity, p.mobile_number, p.email
    FROM db_masters.party p
   WHERE p.partytype = 'C' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR p.vendorcode LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', p.name, LPAD(p.id, 10, '0')), NULL) DESC, IF(sort = 'name', p.name, LPAD(p.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

DELIMITER ;
