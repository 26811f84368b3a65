-- db_masters: the master tables and their procedures.

CREATE TABLE country (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

DELIMITER //

CREATE PROCEDURE pr_savecountrymaster(statementtype VARCHAR(20), userid INT, coid INT, boid INT, name VARCHAR(100))
BEGIN
  IF statementtype <> 'Insert' THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF EXISTS (SELECT 1 FROM country c WHERE c.name = name AND c.coid <=> coid) THEN
    SELECT 0 AS id, 'Country already exists' AS message;
  ELSE
    INSERT INTO country (name, coid, boid, createdby) VALUES (name, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
END //

-- The country whose id is given, or a page of them sorted by sort/sortorder; then the total count.
CREATE PROCEDURE pr_getAllCountryList(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), id INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT c.id, c.name, c.coid, c.boid, c.createdby, c.createdon
    FROM country c
   WHERE (IFNULL(id, 0) = 0 OR c.id = id) AND (IFNULL(coid, 0) = 0 OR c.coid = coid)
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', c.name, LPAD(c.id, 10, '0')), NULL) DESC,
            IF(sort = 'name', c.name, LPAD(c.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT COUNT(*) AS totalcount FROM country c
   WHERE (IFNULL(id, 0) = 0 OR c.id = id) AND (IFNULL(coid, 0) = 0 OR c.coid = coid);
END //

DELIMITER ;
