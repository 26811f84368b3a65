-- db_masters, the customer picker of the projects module (PMS).

DELIMITER //

-- a page of the active customers (name, code or city LIKE search), then the total count
CREATE PROCEDURE pr_getAllCustomerListforpms(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  CALL pr_getAllCustomerListfordispatch(PageNumber, PageSize, coid, boid, NULL, sort, sortorder, search, 1, 0);
END //

DELIMITER ;
