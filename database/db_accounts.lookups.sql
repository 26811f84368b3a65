-- db_accounts, common masters: voucher types and the account heads that the voucher screens pick from.

-- no job saves voucher types: seeded below
CREATE TABLE vouchertype (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, code VARCHAR(10));
INSERT INTO vouchertype (name, code) VALUES ('Payment', 'PV'), ('Receipt', 'RV'), ('Journal', 'JV'), ('Contra', 'CV'), ('Sales', 'SV'), ('Purchase', 'PU');

DELIMITER //

CREATE PROCEDURE pr_vouchertype(coid INT, boid INT, fyid INT)
BEGIN
  SELECT v.id, v.name, v.code FROM vouchertype v ORDER BY v.id;
END //

-- A page of the heads with their group and year-opening balance (type D: debit balances, C: credit balances;
-- head or group LIKE search), then the total count.
CREATE PROCEDURE pr_getAllAccountsforyearopening(coid INT, boid INT, fyid INT, type CHAR(1), PageNumber INT, PageSize INT,
                                                 sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id, h.name AS accounthead, h.groupid, g.name AS groupname, h.openingbalance, h.fyid
    FROM accountheads h LEFT JOIN accountGroups g ON g.id = h.groupid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid)
     AND (IFNULL(type, '') NOT IN ('D', 'C') OR (type = 'D' AND h.openingbalance >= 0) OR (type = 'C' AND h.openingbalance < 0))
     AND (IFNULL(search, '') = '' OR h.name LIKE CONCAT('%', search, '%') OR g.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'accounthead', h.name, IF(sort = 'groupname', g.name, LPAD(h.id, 10, '0'))), NULL) DESC,
            IF(sort = 'accounthead', h.name, IF(sort = 'groupname', g.name, LPAD(h.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The heads that are not under a cash or bank group (at any level; head or group LIKE search).
CREATE PROCEDURE pr_getAccountswithoutCashBank(coid INT, boid INT, search VARCHAR(200))
BEGIN
  WITH RECURSIVE cashbank AS (
    SELECT g.id FROM accountGroups g WHERE g.name LIKE '%cash%' OR g.name LIKE '%bank%'
    UNION ALL
    SELECT g.id FROM accountGroups g JOIN cashbank c ON g.parentid = c.id)
  SELECT h.id, h.name AS accounthead, h.groupid, g.name AS groupname
    FROM accountheads h LEFT JOIN accountGroups g ON g.id = h.groupid
   WHERE h.groupid NOT IN (SELECT c.id FROM cashbank c) AND (IFNULL(coid, 0) = 0 OR h.coid = coid)
     AND (IFNULL(search, '') = '' OR h.name LIKE CONCAT('%', search, '%') OR g.name LIKE CONCAT('%', search, '%'))
   ORDER BY h.name;
END //

DELIMITER ;
