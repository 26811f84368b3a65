-- db_mktg, common masters: the status list of the status master (db_masters.status).

DELIMITER //

-- A page of the statuses (name or kind LIKE search), then the total count.
CREATE PROCEDURE pr_getstatuslist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS s.id, s.name, s.colorcode, s.status, s.coid, s.boid FROM db_masters.status s
   WHERE (IFNULL(coid, 0) = 0 OR s.coid = coid)
     AND (IFNULL(search, '') = '' OR s.name LIKE CONCAT('%', search, '%') OR s.status LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sort = 'name', s.name, IF(sort = 'status', s.status, LPAD(s.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

DELIMITER ;
