-- db_masters, the customer picker of the projects module (PMS).

DELIMITER //

-- a page of the active customers (name, code or city LIKE search), then the total count
CREATE PROCEDURE pr_getAllCustomerListforpms(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.vendorcode, p.name, p.gstin, p.address1, p.address2, p.city, p.newcity, p.state, p.newstate, p.pin,
         p.mobile_number, p.email
    FROM party p
   WHERE p.partytype = 'C' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR p.vendorcode LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', p.name, LPAD(p.id, 10, '0')), NULL) DESC, IF(sort = 'name', p.name, LPAD(p.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

DELIMITER ;
