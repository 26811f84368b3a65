-- db_hr payroll: pay heads, grades, grade-wise heads, company settings, professional tax slabs,
-- monthly salaries with their head lines, GHR rows and arrears; their procedures.
-- Head category (catgid): 1 allowance (earning), 2 deduction. The employees' pay heads, grade and gross are the employee master's
-- db_masters.emp_salary (an isactive NULL counts as active).

CREATE TABLE pymsthead (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, head VARCHAR(100) NOT NULL, catgid INT, displayname VARCHAR(100),
  otherdisplayname VARCHAR(100), pf TINYINT(1), esi TINYINT(1), workdays TINYINT(1), itax TINYINT(1), arrear TINYINT(1),
  gratuity TINYINT(1), bonus TINYINT(1), payreg TINYINT(1), payslip TINYINT(1), frozen TINYINT(1), isactive TINYINT(1) NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE pygrade (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, gradecategory INT, gradecode VARCHAR(50) NOT NULL, gradename VARCHAR(200),
  qualification VARCHAR(200), workingexperience VARCHAR(100), designationcovered VARCHAR(300), minwageact TINYINT(1),
  minwagefrom VARCHAR(30), minwageto VARCHAR(30), startfrom VARCHAR(30), salaryeffectivefrom DATE, isactive TINYINT(1) NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE pygradehead (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, gradeid INT NOT NULL, catgid INT, headid INT NOT NULL, grosspercentage DECIMAL(9,4),
  pf TINYINT(1), esi TINYINT(1), workdays TINYINT(1), itax TINYINT(1), arrear TINYINT(1), gratuity TINYINT(1), bonus TINYINT(1),
  payreg TINYINT(1), payslip TINYINT(1), frozen TINYINT(1), isactive TINYINT(1) NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE pycompany (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, pfcode VARCHAR(50), pf_emplyr DECIMAL(9,2), pfrate DECIMAL(9,2), fpfrate DECIMAL(9,2),
  pflimit DECIMAL(12,2), lwf_employee DECIMAL(12,2), esi_code VARCHAR(50), esi_employee DECIMAL(9,2), esi_employer DECIMAL(9,2),
  esi_limit DECIMAL(12,2), lwf_employer DECIMAL(12,2), isactive TINYINT(1) NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE pytaxmaster (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, stateid INT, minamt DECIMAL(12,2), maxamt DECIMAL(12,2), taxrate DECIMAL(12,2),
  lastmonthamt DECIMAL(12,2), isactive TINYINT(1) NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, deactivatedby INT, deactivatedon DATETIME);
-- A month's salary of an employee (salarytype 'S') and its head lines (isother: an allowance or deduction of that month only).
CREATE TABLE pysalary (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, empid INT NOT NULL, gradeid INT, year INT NOT NULL, month INT NOT NULL,
  monthday INT, workday DECIMAL(9,2), grosspay DECIMAL(12,2), earnings DECIMAL(12,2), pf DECIMAL(12,2), esi DECIMAL(12,2),
  proftax DECIMAL(12,2), lwf DECIMAL(12,2), deductions DECIMAL(12,2), netpay DECIMAL(12,2), esireason INT, locked TINYINT(1) NOT NULL DEFAULT 0,
  salarytype CHAR(1) NOT NULL DEFAULT 'S', createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pysalarydtl (
  id INT AUTO_INCREMENT PRIMARY KEY, pyid INT NOT NULL, headid INT, catgid INT, amount DECIMAL(12,2), calculatedamt DECIMAL(12,2),
  isother TINYINT(1) NOT NULL DEFAULT 0);
CREATE TABLE pyghr (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, empid INT, gradeid INT, year INT, month INT, ghrdays DECIMAL(9,2),
  ghrhrs DECIMAL(9,2), ghrrate DECIMAL(12,2), ghramt DECIMAL(12,2), ghrongross TINYINT(1), doublerateghr TINYINT(1),
  editghrrate DECIMAL(12,2), editghramt DECIMAL(12,2), createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pyarrear (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, empid INT, fromdate DATE, todate DATE, gradeid INT, year INT, month INT,
  workday DECIMAL(9,2), arrearday DECIMAL(9,2), basicarrear DECIMAL(12,2), grosspay DECIMAL(12,2), oldgrosspay DECIMAL(12,2),
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE pyarreardtl (id INT AUTO_INCREMENT PRIMARY KEY, pyarrearid INT NOT NULL, allowanceid INT, amount DECIMAL(12,2), calculatedamt DECIMAL(12,2));

DELIMITER //

-- '1'/'true' as 1, '0'/'false' as 0, else NULL.
CREATE FUNCTION fn_pybit(s VARCHAR(10)) RETURNS TINYINT DETERMINISTIC
BEGIN
  RETURN CASE WHEN s IN ('1', 'true') THEN 1 WHEN s IN ('0', 'false') THEN 0 END;
END //

-- Lookups of the pay-head screen: head categories, grades, active heads.
CREATE PROCEDURE pr_getcommanapi_py(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT 1 AS id, 'Allowance' AS name UNION ALL SELECT 2, 'Deduction';
  SELECT g.id, g.gradecode, g.gradename, g.gradecategory FROM pygrade g WHERE g.isactive = 1 AND g.coid <=> coid ORDER BY g.gradecode;
  SELECT h.id, h.head, h.displayname, h.catgid FROM pymsthead h WHERE h.isactive = 1 AND h.coid <=> coid ORDER BY h.catgid, h.id;
END //

-- A page of pay heads (of a category when catgid > 0, matching search), then the total count.
CREATE PROCEDURE pr_getPylist(PageNumber INT, Pagesize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), catgid INT, search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id, h.coid, h.boid, h.head, h.catgid, IF(h.catgid = 2, 'Deduction', 'Allowance') AS category, h.displayname,
         h.otherdisplayname, h.pf, h.esi, h.workdays, h.itax, h.arrear, h.gratuity, h.bonus, h.payreg, h.payslip, h.frozen, h.isactive,
         h.createdby, h.createdon
    FROM pymsthead h
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(catgid, 0) = 0 OR h.catgid = catgid)
     AND (search IS NULL OR h.head LIKE CONCAT('%', search, '%') OR h.displayname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'head', h.head, LPAD(h.id, 10, '0')), NULL) DESC, IF(sort = 'head', h.head, LPAD(h.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Insert (Insert/NEW) or update (Update/MODIFY) the pay heads of hdrtvp; a head's name is unique in its company.
CREATE PROCEDURE pr_savepy(statementtype VARCHAR(20), hdrtvp LONGTEXT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_py AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, TRIM(j.head) AS head, NULLIF(j.catgid, '') AS catgid,
           j.displayname, j.otherdisplayname, fn_pybit(j.pf) AS pf, fn_pybit(j.esi) AS esi, fn_pybit(j.workdays) AS workdays,
           fn_pybit(j.itax) AS itax, fn_pybit(j.arrear) AS arrear, fn_pybit(j.gratuity) AS gratuity, fn_pybit(j.bonus) AS bonus,
           fn_pybit(j.payreg) AS payreg, fn_pybit(j.payslip) AS payslip, fn_pybit(j.frozen) AS frozen, IFNULL(fn_pybit(j.isactive), 1) AS isactive,
           NULLIF(j.createdby, '') AS createdby, NULLIF(j.modifiedby, '') AS modifiedby
      FROM JSON_TABLE(hdrtvp, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', head VARCHAR(100) PATH '$.head',
             catgid VARCHAR(20) PATH '$.catgid', displayname VARCHAR(100) PATH '$.displayname', otherdisplayname VARCHAR(100) PATH '$.otherdisplayname',
             pf VARCHAR(10) PATH '$.pf', esi VARCHAR(10) PATH '$.esi', workdays VARCHAR(10) PATH '$.workdays', itax VARCHAR(10) PATH '$.itax',
             arrear VARCHAR(10) PATH '$.arrear', gratuity VARCHAR(10) PATH '$.gratuity', bonus VARCHAR(10) PATH '$.bonus',
             payreg VARCHAR(10) PATH '$.payreg', payslip VARCHAR(10) PATH '$.payslip', frozen VARCHAR(10) PATH '$.frozen',
             isactive VARCHAR(10) PATH '$.isactive', createdby VARCHAR(20) PATH '$.createdby', modifiedby VARCHAR(20) PATH '$.modifiedby')) j;
  IF EXISTS (SELECT 1 FROM tmp_py t WHERE IFNULL(t.head, '') = '' OR IFNULL(t.catgid, 0) NOT IN (1, 2)) THEN
    SELECT 0 AS id, 'Head name and category (1 allowance, 2 deduction) are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_py t JOIN pymsthead h ON h.head = t.head AND h.coid <=> t.coid AND NOT h.id <=> t.id) THEN
    SELECT 0 AS id, 'Pay head already exists' AS message;
  ELSEIF statementtype IN ('Insert', 'NEW') THEN
    INSERT INTO pymsthead (coid, boid, head, catgid, displayname, otherdisplayname, pf, esi, workdays, itax, arrear, gratuity, bonus, payreg, payslip, frozen, isactive, createdby)
      SELECT t.coid, t.boid, t.head, t.catgid, t.displayname, t.otherdisplayname, t.pf, t.esi, t.workdays, t.itax, t.arrear, t.gratuity, t.bonus,
             t.payreg, t.payslip, t.frozen, t.isactive, t.createdby FROM tmp_py t;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype IN ('Update', 'MODIFY') THEN
    UPDATE pymsthead h JOIN tmp_py t ON t.id = h.id
       SET h.head = t.head, h.catgid = t.catgid, h.displayname = t.displayname, h.otherdisplayname = t.otherdisplayname, h.pf = t.pf, h.esi = t.esi,
           h.workdays = t.workdays, h.itax = t.itax, h.arrear = t.arrear, h.gratuity = t.gratuity, h.bonus = t.bonus, h.payreg = t.payreg,
           h.payslip = t.payslip, h.frozen = t.frozen, h.isactive = t.isactive, h.modifiedby = t.modifiedby, h.modifiedon = NOW();
    SELECT (SELECT t.id FROM tmp_py t LIMIT 1) AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_py;
END //

-- Switch a pay head between active and inactive.
CREATE PROCEDURE pr_activedeactpymsthead(coid INT, boid INT, fyid INT, userid INT, id INT)
BEGIN
  UPDATE pymsthead h SET h.isactive = 1 - h.isactive, h.deactivatedby = userid, h.deactivatedon = NOW() WHERE h.id = id;
  IF ROW_COUNT() = 0 THEN
    SELECT 0 AS id, 'Pay head not found' AS message;
  ELSE
    SELECT h.id, IF(h.isactive = 1, 'Activated', 'Deactivated') AS message FROM pymsthead h WHERE h.id = id;
  END IF;
END //

-- A page of grade-wise heads (by head category, grade, grade category, search), then the total count.
CREATE PROCEDURE pr_getheadwisePylist(PageNumber INT, Pagesize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                      catgid INT, gradeid INT, gradecatgid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS gh.id, gh.gradeid, g.gradecode, g.gradename, gh.catgid, gh.headid, h.head, h.displayname, gh.grosspercentage,
         gh.pf, gh.esi, gh.workdays, gh.itax, gh.arrear, gh.gratuity, gh.bonus, gh.payreg, gh.payslip, gh.frozen, gh.isactive, gh.coid, gh.boid
    FROM pygradehead gh JOIN pymsthead h ON h.id = gh.headid LEFT JOIN pygrade g ON g.id = gh.gradeid
   WHERE (IFNULL(coid, 0) = 0 OR gh.coid = coid) AND (IFNULL(catgid, 0) = 0 OR gh.catgid = catgid)
     AND (IFNULL(gradeid, 0) = 0 OR gh.gradeid = gradeid) AND (IFNULL(gradecatgid, 0) = 0 OR g.gradecategory = gradecatgid)
     AND (search IS NULL OR h.head LIKE CONCAT('%', search, '%') OR g.gradecode LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'head', h.head, LPAD(gh.id, 10, '0')), NULL) DESC, IF(sort = 'head', h.head, LPAD(gh.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Insert or update the heads of a grade (hdrtvp); a head stands once active in a grade.
CREATE PROCEDURE pr_saveheadwisegradePY(statementtype VARCHAR(20), hdrtvp LONGTEXT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_gh AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.gradeid, '') AS gradeid, NULLIF(j.catgid, '') AS catgid, NULLIF(j.headid, '') AS headid,
           IFNULL(NULLIF(j.grosspercentage, ''), 0) AS grosspercentage, fn_pybit(j.pf) AS pf, fn_pybit(j.esi) AS esi, fn_pybit(j.workdays) AS workdays,
           fn_pybit(j.itax) AS itax, fn_pybit(j.arrear) AS arrear, fn_pybit(j.gratuity) AS gratuity, fn_pybit(j.bonus) AS bonus,
           fn_pybit(j.payreg) AS payreg, fn_pybit(j.payslip) AS payslip, fn_pybit(j.frozen) AS frozen, IFNULL(fn_pybit(j.isactive), 1) AS isactive,
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.createdby, '') AS createdby, NULLIF(j.modifiedby, '') AS modifiedby
      FROM JSON_TABLE(hdrtvp, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', gradeid VARCHAR(20) PATH '$.gradeid', catgid VARCHAR(20) PATH '$.catgid', headid VARCHAR(20) PATH '$.headid',
             grosspercentage VARCHAR(20) PATH '$.grosspercentage', pf VARCHAR(10) PATH '$.pf', esi VARCHAR(10) PATH '$.esi',
             workdays VARCHAR(10) PATH '$.workdays', itax VARCHAR(10) PATH '$.itax', arrear VARCHAR(10) PATH '$.arrear',
             gratuity VARCHAR(10) PATH '$.gratuity', bonus VARCHAR(10) PATH '$.bonus', payreg VARCHAR(10) PATH '$.payreg',
             payslip VARCHAR(10) PATH '$.payslip', frozen VARCHAR(10) PATH '$.frozen', isactive VARCHAR(10) PATH '$.isactive',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', createdby VARCHAR(20) PATH '$.createdby', modifiedby VARCHAR(20) PATH '$.modifiedby')) j;
  IF EXISTS (SELECT 1 FROM tmp_gh t LEFT JOIN pymsthead h ON h.id = t.headid WHERE t.gradeid IS NULL OR h.id IS NULL) THEN
    SELECT 0 AS id, 'Grade and an existing pay head are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_gh t JOIN pygradehead gh ON gh.gradeid = t.gradeid AND gh.headid = t.headid AND gh.isactive = 1 AND NOT gh.id <=> t.id) THEN
    SELECT 0 AS id, 'The head is already in the grade' AS message;
  ELSEIF statementtype IN ('Insert', 'NEW') THEN
    INSERT INTO pygradehead (coid, boid, gradeid, catgid, headid, grosspercentage, pf, esi, workdays, itax, arrear, gratuity, bonus, payreg, payslip, frozen, isactive, createdby)
      SELECT t.coid, t.boid, t.gradeid, IFNULL(t.catgid, h.catgid), t.headid, t.grosspercentage, t.pf, t.esi, t.workdays, t.itax, t.arrear, t.gratuity,
             t.bonus, t.payreg, t.payslip, t.frozen, t.isactive, t.createdby
        FROM tmp_gh t JOIN pymsthead h ON h.id = t.headid;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype IN ('Update', 'MODIFY') THEN
    UPDATE pygradehead gh JOIN tmp_gh t ON t.id = gh.id JOIN pymsthead h ON h.id = t.headid
       SET gh.gradeid = t.gradeid, gh.catgid = IFNULL(t.catgid, h.catgid), gh.headid = t.headid, gh.grosspercentage = t.grosspercentage, gh.pf = t.pf,
           gh.esi = t.esi, gh.workdays = t.workdays, gh.itax = t.itax, gh.arrear = t.arrear, gh.gratuity = t.gratuity, gh.bonus = t.bonus,
           gh.payreg = t.payreg, gh.payslip = t.payslip, gh.frozen = t.frozen, gh.isactive = t.isactive, gh.modifiedby = t.modifiedby, gh.modifiedon = NOW();
    SELECT (SELECT t.id FROM tmp_gh t LIMIT 1) AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_gh;
END //

-- Switch a grade-wise head between active and inactive.
CREATE PROCEDURE pr_deactivategradewisehead(coid INT, boid INT, fyid INT, userid INT, id INT)
BEGIN
  UPDATE pygradehead gh SET gh.isactive = 1 - gh.isactive, gh.deactivatedby = userid, gh.deactivatedon = NOW() WHERE gh.id = id;
  IF ROW_COUNT() = 0 THEN
    SELECT 0 AS id, 'Grade-wise head not found' AS message;
  ELSE
    SELECT gh.id, IF(gh.isactive = 1, 'Activated', 'Deactivated') AS message FROM pygradehead gh WHERE gh.id = id;
  END IF;
END //

-- The grade, then its active heads.
CREATE PROCEDURE pr_getPayrolldataperGrade(coid INT, boid INT, fyid INT, gradeid INT)
BEGIN
  SELECT g.id, g.gradecode, g.gradename, g.gradecategory FROM pygrade g WHERE g.id = gradeid;
  SELECT gh.id, gh.gradeid, gh.headid, h.head, h.displayname, gh.catgid, gh.grosspercentage, gh.pf, gh.esi, gh.workdays, gh.bonus, gh.payslip
    FROM pygradehead gh JOIN pymsthead h ON h.id = gh.headid
   WHERE gh.gradeid = gradeid AND gh.isactive = 1 ORDER BY gh.catgid, gh.id;
END //

-- Lookups of the company settings screen: companies, branches.
CREATE PROCEDURE pr_getcommanapicompany_py(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT c.id, c.name FROM db_general.company c ORDER BY c.id;
  SELECT b.id, b.coid, b.name FROM db_general.branch b WHERE IFNULL(coid, 0) = 0 OR b.coid = coid ORDER BY b.id;
END //

-- A page of company payroll settings, then the total count.
CREATE PROCEDURE pr_getcompanyPylist(PageNumber INT, Pagesize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.coid, c.name AS company, p.boid, p.pfcode, p.pf_emplyr, p.pfrate, p.fpfrate, p.pflimit, p.lwf_employee,
         p.esi_code, p.esi_employee, p.esi_employer, p.esi_limit, p.lwf_employer, p.isactive, p.createdby, p.createdon
    FROM pycompany p LEFT JOIN db_general.company c ON c.id = p.coid
   WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) AND (IFNULL(boid, 0) = 0 OR p.boid = boid)
     AND (search IS NULL OR p.pfcode LIKE CONCAT('%', search, '%') OR p.esi_code LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', LPAD(p.id, 10, '0'), NULL) DESC, LPAD(p.id, 10, '0')
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Insert or update the payroll settings of a company and branch (one active row each).
CREATE PROCEDURE pr_savecompanypayroll(statementtype VARCHAR(20), hdrtvp LONGTEXT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_co AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, j.pfcode, NULLIF(j.pf_emplyr, '') AS pf_emplyr,
           NULLIF(j.pfrate, '') AS pfrate, NULLIF(j.fpfrate, '') AS fpfrate, NULLIF(j.pflimit, '') AS pflimit, NULLIF(j.lwf_employee, '') AS lwf_employee,
           j.esi_code, NULLIF(j.esi_employee, '') AS esi_employee, NULLIF(j.esi_employer, '') AS esi_employer, NULLIF(j.esi_limit, '') AS esi_limit,
           NULLIF(j.lwf_employer, '') AS lwf_employer, IFNULL(fn_pybit(j.isactive), 1) AS isactive, NULLIF(j.createdby, '') AS createdby,
           NULLIF(j.modifiedby, '') AS modifiedby
      FROM JSON_TABLE(hdrtvp, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', pfcode VARCHAR(50) PATH '$.pfcode',
             pf_emplyr VARCHAR(20) PATH '$.pf_emplyr', pfrate VARCHAR(20) PATH '$.pfrate', fpfrate VARCHAR(20) PATH '$.fpfrate',
             pflimit VARCHAR(20) PATH '$.pflimit', lwf_employee VARCHAR(20) PATH '$.lwf_employee', esi_code VARCHAR(50) PATH '$.esi_code',
             esi_employee VARCHAR(20) PATH '$.esi_employee', esi_employer VARCHAR(20) PATH '$.esi_employer', esi_limit VARCHAR(20) PATH '$.esi_limit',
             lwf_employer VARCHAR(20) PATH '$.lwf_employer', isactive VARCHAR(10) PATH '$.isactive', createdby VARCHAR(20) PATH '$.createdby',
             modifiedby VARCHAR(20) PATH '$.modifiedby')) j;
  IF EXISTS (SELECT 1 FROM tmp_co t WHERE t.coid IS NULL) THEN
    SELECT 0 AS id, 'Company is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_co t JOIN pycompany p ON p.coid = t.coid AND p.boid <=> t.boid AND p.isactive = 1 AND NOT p.id <=> t.id) THEN
    SELECT 0 AS id, 'Payroll settings of this company already exist' AS message;
  ELSEIF statementtype IN ('Insert', 'NEW') THEN
    INSERT INTO pycompany (coid, boid, pfcode, pf_emplyr, pfrate, fpfrate, pflimit, lwf_employee, esi_code, esi_employee, esi_employer, esi_limit, lwf_employer, isactive, createdby)
      SELECT t.coid, t.boid, t.pfcode, t.pf_emplyr, t.pfrate, t.fpfrate, t.pflimit, t.lwf_employee, t.esi_code, t.esi_employee, t.esi_employer,
             t.esi_limit, t.lwf_employer, t.isactive, t.createdby FROM tmp_co t;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype IN ('Update', 'MODIFY') THEN
    UPDATE pycompany p JOIN tmp_co t ON t.id = p.id
       SET p.coid = t.coid, p.boid = t.boid, p.pfcode = t.pfcode, p.pf_emplyr = t.pf_emplyr, p.pfrate = t.pfrate, p.fpfrate = t.fpfrate,
           p.pflimit = t.pflimit, p.lwf_employee = t.lwf_employee, p.esi_code = t.esi_code, p.esi_employee = t.esi_employee,
           p.esi_employer = t.esi_employer, p.esi_limit = t.esi_limit, p.lwf_employer = t.lwf_employer, p.isactive = t.isactive,
           p.modifiedby = t.modifiedby, p.modifiedon = NOW();
    SELECT (SELECT t.id FROM tmp_co t LIMIT 1) AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_co;
END //

-- A page of grades (the one given by gradeid, or matching search), then the total count.
CREATE PROCEDURE pr_getgrademasterlist_py(PageNumber INT, Pagesize INT, coid INT, boid INT, fyid INT, userid INT, gradeid INT,
                                          sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS g.id, g.gradecategory, g.gradecode, g.gradename, g.qualification, g.workingexperience, g.designationcovered,
         g.minwageact, g.minwagefrom, g.minwageto, g.startfrom, g.salaryeffectivefrom, g.isactive, g.coid, g.boid, g.createdby, g.createdon
    FROM pygrade g
   WHERE (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (IFNULL(gradeid, 0) = 0 OR g.id = gradeid)
     AND (search IS NULL OR g.gradecode LIKE CONCAT('%', search, '%') OR g.gradename LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'gradecode', g.gradecode, IF(sort = 'gradename', g.gradename, LPAD(g.id, 10, '0'))), NULL) DESC,
            IF(sort = 'gradecode', g.gradecode, IF(sort = 'gradename', g.gradename, LPAD(g.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- One grade, then its active heads.
CREATE PROCEDURE pr_getgrademasterdata_py(coid INT, boid INT, fyid INT, userid INT, gradeid INT)
BEGIN
  SELECT g.id, g.gradecategory, g.gradecode, g.gradename, g.qualification, g.workingexperience, g.designationcovered, g.minwageact,
         g.minwagefrom, g.minwageto, g.startfrom, g.salaryeffectivefrom, g.isactive, g.coid, g.boid
    FROM pygrade g WHERE g.id = gradeid;
  SELECT gh.id, gh.headid, h.head, gh.catgid, gh.grosspercentage FROM pygradehead gh JOIN pymsthead h ON h.id = gh.headid
   WHERE gh.gradeid = gradeid AND gh.isactive = 1 ORDER BY gh.catgid, gh.id;
END //

-- Insert or update grades (hdrtvp); a grade code is unique in its company.
CREATE PROCEDURE pr_savegrademaster_py(statementtype VARCHAR(20), userid INT, coid INT, boid INT, hdrtvp LONGTEXT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_gr AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.gradecategory, '') AS gradecategory, TRIM(j.gradecode) AS gradecode, j.gradename, j.qualification,
           j.workingexperience, j.designationcovered, fn_pybit(j.minwageact) AS minwageact, j.minwagefrom, j.minwageto, j.startfrom,
           db_general.fn_todate(j.salaryeffectivefrom) AS salaryeffectivefrom, IFNULL(fn_pybit(j.isactive), 1) AS isactive,
           IFNULL(NULLIF(j.coid, ''), coid) AS coid, IFNULL(NULLIF(j.boid, ''), boid) AS boid
      FROM JSON_TABLE(hdrtvp, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', gradecategory VARCHAR(20) PATH '$.gradecategory', gradecode VARCHAR(50) PATH '$.gradecode',
             gradename VARCHAR(200) PATH '$.gradename', qualification VARCHAR(200) PATH '$.qualification',
             workingexperience VARCHAR(100) PATH '$.workingexperience', designationcovered VARCHAR(300) PATH '$.designationcovered',
             minwageact VARCHAR(10) PATH '$.minwageact', minwagefrom VARCHAR(30) PATH '$.minwagefrom', minwageto VARCHAR(30) PATH '$.minwageto',
             startfrom VARCHAR(30) PATH '$.startfrom', salaryeffectivefrom VARCHAR(30) PATH '$.salaryeffectivefrom',
             isactive VARCHAR(10) PATH '$.isactive', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j;
  IF EXISTS (SELECT 1 FROM tmp_gr t WHERE IFNULL(t.gradecode, '') = '') THEN
    SELECT 0 AS id, 'Grade code is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_gr t JOIN pygrade g ON g.gradecode = t.gradecode AND g.coid <=> t.coid AND NOT g.id <=> t.id) THEN
    SELECT 0 AS id, 'Grade code already exists' AS message;
  ELSEIF statementtype IN ('Insert', 'NEW') THEN
    INSERT INTO pygrade (coid, boid, gradecategory, gradecode, gradename, qualification, workingexperience, designationcovered, minwageact,
                         minwagefrom, minwageto, startfrom, salaryeffectivefrom, isactive, createdby)
      SELECT t.coid, t.boid, t.gradecategory, t.gradecode, t.gradename, t.qualification, t.workingexperience, t.designationcovered, t.minwageact,
             t.minwagefrom, t.minwageto, t.startfrom, t.salaryeffectivefrom, t.isactive, userid FROM tmp_gr t;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype IN ('Update', 'MODIFY') THEN
    UPDATE pygrade g JOIN tmp_gr t ON t.id = g.id
       SET g.gradecategory = t.gradecategory, g.gradecode = t.gradecode, g.gradename = t.gradename, g.qualification = t.qualification,
           g.workingexperience = t.workingexperience, g.designationcovered = t.designationcovered, g.minwageact = t.minwageact,
           g.minwagefrom = t.minwagefrom, g.minwageto = t.minwageto, g.startfrom = t.startfrom, g.salaryeffectivefrom = t.salaryeffectivefrom,
           g.isactive = t.isactive, g.modifiedby = userid, g.modifiedon = NOW();
    SELECT (SELECT t.id FROM tmp_gr t LIMIT 1) AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_gr;
END //

-- Switch a grade between active and inactive.
CREATE PROCEDURE pr_activedeactivegrade_py(coid INT, boid INT, fyid INT, userid INT, id INT)
BEGIN
  UPDATE pygrade g SET g.isactive = 1 - g.isactive, g.deactivatedby = userid, g.deactivatedon = NOW() WHERE g.id = id;
  IF ROW_COUNT() = 0 THEN
    SELECT 0 AS id, 'Grade not found' AS message;
  ELSE
    SELECT g.id, IF(g.isactive = 1, 'Activated', 'Deactivated') AS message FROM pygrade g WHERE g.id = id;
  END IF;
END //

-- A page of professional tax slabs (of a state when stateid > 0), then the total count.
CREATE PROCEDURE pr_gettaxmasterlist(PageNumber INT, Pagesize INT, coid INT, boid INT, stateid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.id, t.minamt, t.maxamt, t.taxrate, t.lastmonthamt, t.isactive, t.stateid, t.coid, t.boid, t.createdby, t.createdon
    FROM pytaxmaster t
   WHERE (IFNULL(coid, 0) = 0 OR t.coid = coid) AND (IFNULL(stateid, 0) = 0 OR t.stateid = stateid)
     AND (search IS NULL OR CONCAT(t.minamt, ' ', t.maxamt, ' ', t.taxrate) LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', LPAD(t.minamt * 100, 15, '0'), NULL) DESC, LPAD(t.minamt * 100, 15, '0'), t.id
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Insert or update professional tax slabs: from minamt to maxamt (0: no upper limit) of the month's earnings, taxrate a month
-- (lastmonthamt in March, the last month of the financial year, when given).
CREATE PROCEDURE pr_savetaxmaster(statementtype VARCHAR(20), hdrtvp LONGTEXT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_tax AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.minamt, '') AS minamt, NULLIF(j.maxamt, '') AS maxamt, NULLIF(j.taxrate, '') AS taxrate,
           NULLIF(j.lastmonthamt, '') AS lastmonthamt, IFNULL(fn_pybit(j.isactive), 1) AS isactive, NULLIF(j.stateid, '') AS stateid,
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.createdby, '') AS createdby, NULLIF(j.modifiedby, '') AS modifiedby
      FROM JSON_TABLE(hdrtvp, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', minamt VARCHAR(20) PATH '$.minamt', maxamt VARCHAR(20) PATH '$.maxamt', taxrate VARCHAR(20) PATH '$.taxrate',
             lastmonthamt VARCHAR(20) PATH '$.lastmonthamt', isactive VARCHAR(10) PATH '$.isactive', stateid VARCHAR(20) PATH '$.stateid',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', createdby VARCHAR(20) PATH '$.createdby', modifiedby VARCHAR(20) PATH '$.modifiedby')) j;
  IF EXISTS (SELECT 1 FROM tmp_tax t WHERE t.minamt IS NULL OR t.taxrate IS NULL OR (IFNULL(t.maxamt, 0) <> 0 AND t.maxamt < t.minamt)) THEN
    SELECT 0 AS id, 'Minimum amount and tax are required, and the maximum may not be below the minimum' AS message;
  ELSEIF statementtype IN ('Insert', 'NEW') THEN
    INSERT INTO pytaxmaster (coid, boid, stateid, minamt, maxamt, taxrate, lastmonthamt, isactive, createdby)
      SELECT t.coid, t.boid, t.stateid, t.minamt, t.maxamt, t.taxrate, t.lastmonthamt, t.isactive, t.createdby FROM tmp_tax t;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype IN ('Update', 'MODIFY') THEN
    UPDATE pytaxmaster x JOIN tmp_tax t ON t.id = x.id
       SET x.stateid = t.stateid, x.minamt = t.minamt, x.maxamt = t.maxamt, x.taxrate = t.taxrate, x.lastmonthamt = t.lastmonthamt,
           x.isactive = t.isactive, x.modifiedby = t.modifiedby, x.modifiedon = NOW();
    SELECT (SELECT t.id FROM tmp_tax t LIMIT 1) AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_tax;
END //

DELIMITER ;

DELIMITER //

-- The month's rate of a head for an employee: the employee's own amount of the head, else the grade's percentage of the employee's gross.
CREATE FUNCTION fn_pyheadrate(p_empid INT, p_gradeid INT, p_headid INT) RETURNS DECIMAL(12,2) READS SQL DATA
BEGIN
  RETURN (SELECT COALESCE(NULLIF(MAX(IF(e.headid = p_headid, e.amount, NULL)), 0),
                          ROUND(MAX(e.grosspay) * (SELECT MAX(g.grosspercentage) FROM pygradehead g
                                                    WHERE g.gradeid = p_gradeid AND g.headid = p_headid AND g.isactive = 1) / 100, 2), 0)
            FROM db_masters.emp_salary e WHERE e.empid = p_empid AND IFNULL(e.isactive, 1) = 1);
END //

-- Totals of a salary from its head lines: earnings; PF on the PF heads (up to the company's limit) at the employee's or company's rate;
-- ESI on the ESI heads while the gross is within the company's limit; LWF; professional tax by the slab of the earnings; net pay.
CREATE PROCEDURE pr_pytotals(p_pyid INT)
BEGIN
  UPDATE pysalary s
    JOIN db_masters.employee e ON e.id = s.empid
    LEFT JOIN pycompany c ON c.id = (SELECT MAX(c2.id) FROM pycompany c2 WHERE c2.coid <=> s.coid AND c2.isactive = 1 AND (c2.boid <=> s.boid OR c2.boid IS NULL))
    JOIN (SELECT IFNULL(SUM(IF(d.catgid = 1, d.calculatedamt, 0)), 0) AS earn, IFNULL(SUM(IF(d.catgid = 2, d.calculatedamt, 0)), 0) AS ded,
                 IFNULL(SUM(IF(d.catgid = 1 AND d.isother = 0 AND h.pf = 1, d.calculatedamt, 0)), 0) AS pfbase,
                 IFNULL(SUM(IF(d.catgid = 1 AND d.isother = 0 AND h.esi = 1, d.calculatedamt, 0)), 0) AS esibase
            FROM pysalarydtl d LEFT JOIN pymsthead h ON h.id = d.headid WHERE d.pyid = p_pyid) x
     SET s.earnings = x.earn,
         s.pf = IF(e.pfflag = 1, ROUND(IF(IFNULL(c.pflimit, 0) > 0, LEAST(x.pfbase, c.pflimit), x.pfbase) * COALESCE(NULLIF(e.pfrate, 0), c.pfrate, 0) / 100, 0), 0),
         s.esi = IF(e.esiflag = 1 AND (IFNULL(c.esi_limit, 0) = 0 OR s.grosspay <= c.esi_limit), ROUND(x.esibase * IFNULL(c.esi_employee, 0) / 100, 0), 0),
         s.lwf = IF(e.activelwf = 1, IFNULL(c.lwf_employee, 0), 0),
         s.proftax = IFNULL((SELECT IF(s.month = 3 AND IFNULL(t.lastmonthamt, 0) > 0, t.lastmonthamt, t.taxrate) FROM pytaxmaster t
                              WHERE t.isactive = 1 AND t.coid <=> s.coid AND (IFNULL(t.stateid, 0) = 0 OR t.stateid = e.current_state)
                                AND x.earn >= t.minamt AND (IFNULL(t.maxamt, 0) = 0 OR x.earn <= t.maxamt)
                              ORDER BY IFNULL(t.stateid, 0) DESC, t.minamt DESC LIMIT 1), 0),
         s.deductions = x.ded, s.modifiedon = NOW()
   WHERE s.id = p_pyid;
  -- (assigned left to right: netpay sees the new deductions)
  UPDATE pysalary s SET s.deductions = s.deductions + s.pf + s.esi + s.lwf + s.proftax, s.netpay = s.earnings - s.deductions
   WHERE s.id = p_pyid;
END //

-- Work out (again) the month's salary of an employee from the heads of the grade; a locked month is not worked out again.
CREATE PROCEDURE pr_pycompute(coid INT, boid INT, year INT, month INT, gradeid INT, workday DECIMAL(9,2), empid INT, monthday INT,
                              OUT o_id INT, OUT o_msg VARCHAR(200))
BEGIN
  DECLARE v_grade INT DEFAULT IFNULL(NULLIF(gradeid, 0), (SELECT MAX(e.gradeid) FROM db_masters.emp_salary e WHERE e.empid = empid AND IFNULL(e.isactive, 1) = 1));
  DECLARE v_mdays INT DEFAULT IFNULL(NULLIF(monthday, 0), DAY(LAST_DAY(MAKEDATE(year, 1) + INTERVAL (month - 1) MONTH)));
  DECLARE v_wdays DECIMAL(9,2) DEFAULT IFNULL(workday, v_mdays);
  DECLARE v_id INT DEFAULT (SELECT s.id FROM pysalary s WHERE s.empid = empid AND s.year = year AND s.month = month AND s.salarytype = 'S' LIMIT 1);
  SET o_id = 0;
  IF NOT EXISTS (SELECT 1 FROM db_masters.employee e WHERE e.id = empid) THEN
    SET o_msg = 'Employee not found';
  ELSEIF IFNULL(month, 0) NOT BETWEEN 1 AND 12 OR v_wdays < 0 OR v_wdays > v_mdays THEN
    SET o_msg = 'Work days must be between 0 and the days of the month';
  ELSEIF (SELECT s.locked FROM pysalary s WHERE s.id = v_id) = 1 THEN
    SET o_msg = 'Salary of this month is locked';
  ELSEIF NOT EXISTS (SELECT 1 FROM pygradehead gh WHERE gh.gradeid = v_grade AND gh.isactive = 1) THEN
    SET o_msg = 'The grade has no pay heads';
  ELSE
    IF v_id IS NULL THEN
      INSERT INTO pysalary (coid, boid, empid, year, month, fyid)
        VALUES (coid, boid, empid, year, month, (SELECT f.id FROM db_general.financialyear f
                                                  WHERE f.coid <=> coid AND MAKEDATE(year, 1) + INTERVAL (month - 1) MONTH BETWEEN f.fromdate AND f.todate LIMIT 1));
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE pysalary s SET s.gradeid = v_grade, s.monthday = v_mdays, s.workday = v_wdays,
           s.grosspay = (SELECT MAX(e.grosspay) FROM db_masters.emp_salary e WHERE e.empid = empid AND IFNULL(e.isactive, 1) = 1) WHERE s.id = v_id;
    DELETE d FROM pysalarydtl d WHERE d.pyid = v_id AND d.isother = 0;
    INSERT INTO pysalarydtl (pyid, headid, catgid, amount, calculatedamt)
      SELECT v_id, gh.headid, h.catgid, r.rate, IF(IFNULL(gh.workdays, h.workdays) = 1, ROUND(r.rate * v_wdays / v_mdays, 2), r.rate)
        FROM pygradehead gh JOIN pymsthead h ON h.id = gh.headid JOIN (SELECT fn_pyheadrate(empid, v_grade, g.headid) AS rate, g.id FROM pygradehead g) r ON r.id = gh.id
       WHERE gh.gradeid = v_grade AND gh.isactive = 1;
    CALL pr_pytotals(v_id);
    SET o_id = v_id, o_msg = 'Salary calculated';
  END IF;
END //

-- A salary and its head lines.
CREATE PROCEDURE pr_pyshow(p_pyid INT)
BEGIN
  SELECT s.id AS pyid, s.empid, e.empno, e.empname, s.gradeid, g.gradecode, s.year, s.month, s.monthday, s.workday, s.grosspay, s.earnings,
         s.pf, s.esi, s.proftax, s.lwf, s.deductions, s.netpay, s.esireason, s.locked
    FROM pysalary s JOIN db_masters.employee e ON e.id = s.empid LEFT JOIN pygrade g ON g.id = s.gradeid WHERE s.id = p_pyid;
  SELECT d.pyid, d.headid, h.head, h.displayname, d.catgid, d.amount, d.calculatedamt, d.isother
    FROM pysalarydtl d LEFT JOIN pymsthead h ON h.id = d.headid WHERE d.pyid = p_pyid ORDER BY d.catgid, d.isother, d.headid;
END //

-- The salary of one employee for the month: the salary and its head lines, or id 0 and why not.
CREATE PROCEDURE pr_calculatesalary_py(coid INT, boid INT, year INT, month INT, gradeid INT, workday DECIMAL(9,2), empid INT, monthday INT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_msg VARCHAR(200);
  CALL pr_pycompute(coid, boid, year, month, gradeid, workday, empid, monthday, v_id, v_msg);
  IF v_id = 0 THEN
    SELECT 0 AS id, v_msg AS message;
  ELSE
    CALL pr_pyshow(v_id);
  END IF;
END //

-- The salaries of every active employee who has pay heads (of the grade when given), for the whole month or the work days already given;
-- then the month's salaries and the ones not worked out with the reason.
CREATE PROCEDURE pr_calculatesalaryforall_py(coid INT, boid INT, year INT, month INT, gradeid INT, monthday INT)
BEGIN
  DECLARE v_done INT DEFAULT 0;
  DECLARE v_emp INT;
  DECLARE v_grade INT;
  DECLARE v_id INT;
  DECLARE v_msg VARCHAR(200);
  DECLARE cur CURSOR FOR
    SELECT DISTINCT e.empid, e.gradeid FROM db_masters.emp_salary e JOIN db_masters.employee m ON m.id = e.empid
     WHERE IFNULL(e.isactive, 1) = 1 AND m.isactive = 1 AND (IFNULL(coid, 0) = 0 OR m.coid = coid) AND (IFNULL(gradeid, 0) = 0 OR e.gradeid = gradeid)
       AND (m.dol IS NULL OR m.dol >= MAKEDATE(year, 1) + INTERVAL (month - 1) MONTH);
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_done = 1;
  CREATE OR REPLACE TEMPORARY TABLE tmp_notdone (empid INT, message VARCHAR(200));
  OPEN cur;
  l: LOOP
    FETCH cur INTO v_emp, v_grade;
    IF v_done = 1 THEN LEAVE l; END IF;
    CALL pr_pycompute(coid, boid, year, month, v_grade,
                      (SELECT s.workday FROM pysalary s WHERE s.empid = v_emp AND s.year = year AND s.month = month AND s.salarytype = 'S' LIMIT 1),
                      v_emp, monthday, v_id, v_msg);
    IF v_id = 0 THEN INSERT INTO tmp_notdone VALUES (v_emp, v_msg); END IF;
  END LOOP;
  CLOSE cur;
  SELECT s.id AS pyid, s.empid, e.empno, e.empname, s.gradeid, s.year, s.month, s.monthday, s.workday, s.grosspay, s.earnings, s.pf, s.esi,
         s.proftax, s.lwf, s.deductions, s.netpay, s.locked
    FROM pysalary s JOIN db_masters.employee e ON e.id = s.empid
   WHERE s.coid <=> coid AND s.year = year AND s.month = month AND s.salarytype = 'S' AND (IFNULL(gradeid, 0) = 0 OR s.gradeid = gradeid)
   ORDER BY e.empno;
  SELECT t.empid, t.message FROM tmp_notdone t;
  DROP TEMPORARY TABLE tmp_notdone;
END //

-- A page of the employees who have pay heads (of the grade, of the ids in empid, matching search) with their salary of the month
-- (pyid picks one salary); then the total count.
CREATE PROCEDURE pr_getemployeepaydetail_py(PageNumber INT, Pagesize INT, coid INT, boid INT, fyid INT, userid INT, year INT, month INT, pyid INT,
                                            electattendance TINYINT, gradeid INT, empid VARCHAR(1000), search VARCHAR(200), sort VARCHAR(50), sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS m.id AS empid, m.empno, m.empname, x.gradeid, g.gradecode, x.grosspay, s.id AS pyid, s.monthday, s.workday,
         s.earnings, s.pf, s.esi, s.proftax, s.lwf, s.deductions, s.netpay, s.esireason, IFNULL(s.locked, 0) AS locked
    FROM (SELECT e.empid, MAX(e.gradeid) AS gradeid, MAX(e.grosspay) AS grosspay FROM db_masters.emp_salary e WHERE IFNULL(e.isactive, 1) = 1 GROUP BY e.empid) x
    JOIN db_masters.employee m ON m.id = x.empid
    LEFT JOIN pygrade g ON g.id = x.gradeid
    LEFT JOIN pysalary s ON s.empid = x.empid AND s.year = year AND s.month = month AND s.salarytype = 'S'
   WHERE (IFNULL(coid, 0) = 0 OR m.coid = coid) AND (IFNULL(gradeid, 0) = 0 OR x.gradeid = gradeid)
     AND (IFNULL(empid, '') = '' OR FIND_IN_SET(m.id, empid)) AND (IFNULL(pyid, 0) = 0 OR s.id = pyid)
     AND (IFNULL(search, '') = '' OR m.empname LIKE CONCAT('%', search, '%') OR m.empno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'empname', m.empname, m.empno), NULL) DESC, IF(sort = 'empname', m.empname, m.empno)
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The active heads of a category (all when catgid is 0) with the amounts given for the month as the employee's other allowances or deductions.
CREATE PROCEDURE pr_allowdeductionslist_py(coid INT, boid INT, empid INT, catgid INT, year INT, month INT)
BEGIN
  SELECT h.id, h.head, h.displayname, h.catgid, IFNULL(d.calculatedamt, 0) AS amount
    FROM pymsthead h
    LEFT JOIN pysalary s ON s.empid = empid AND s.year = year AND s.month = month AND s.salarytype = 'S'
    LEFT JOIN pysalarydtl d ON d.pyid = s.id AND d.headid = h.id AND d.isother = 1
   WHERE h.isactive = 1 AND h.coid <=> coid AND (IFNULL(catgid, 0) = 0 OR h.catgid = catgid)
   ORDER BY h.catgid, h.id;
END //

-- Put the month's other allowances or deductions of a category (allowancededuction: head id or name, amount) into the employee's salary,
-- then the salary and its head lines.
CREATE PROCEDURE pr_calcsalarywithotherallowdeduct_py(coid INT, boid INT, year INT, month INT, empid INT, catgid INT, allowancededuction LONGTEXT)
BEGIN
  DECLARE v_id INT DEFAULT (SELECT s.id FROM pysalary s WHERE s.empid = empid AND s.year = year AND s.month = month AND s.salarytype = 'S' LIMIT 1);
  IF v_id IS NULL THEN
    SELECT 0 AS id, 'Calculate the salary of the month first' AS message;
  ELSEIF (SELECT s.locked FROM pysalary s WHERE s.id = v_id) = 1 THEN
    SELECT 0 AS id, 'Salary of this month is locked' AS message;
  ELSE
    DELETE d FROM pysalarydtl d WHERE d.pyid = v_id AND d.isother = 1 AND (IFNULL(catgid, 0) = 0 OR d.catgid = catgid);
    INSERT INTO pysalarydtl (pyid, headid, catgid, amount, calculatedamt, isother)
      SELECT v_id, h.id, h.catgid, j.amount, j.amount, 1
        FROM JSON_TABLE(allowancededuction, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', head VARCHAR(100) PATH '$.head', amount DECIMAL(12,2) PATH '$.amount')) j
        JOIN pymsthead h ON h.id = NULLIF(j.id, '') OR (NULLIF(j.id, '') IS NULL AND h.head = j.head AND h.coid <=> coid)
       WHERE IFNULL(j.amount, 0) <> 0 AND (IFNULL(catgid, 0) = 0 OR h.catgid = catgid);
    CALL pr_pytotals(v_id);
    CALL pr_pyshow(v_id);
  END IF;
END //

-- Lock (locked 1) or unlock (0) the month's salaries (of a grade, a salary or an employee when given).
CREATE PROCEDURE pr_lockemployeesalary_py(coid INT, boid INT, fyid INT, userid INT, month INT, year INT, gradeid INT, pyid INT, empid INT, locked TINYINT)
BEGIN
  UPDATE pysalary s SET s.locked = IFNULL(locked, 1), s.modifiedby = userid, s.modifiedon = NOW()
   WHERE s.coid <=> coid AND s.year = year AND s.month = month AND s.salarytype = 'S' AND (IFNULL(gradeid, 0) = 0 OR s.gradeid = gradeid)
     AND (IFNULL(pyid, 0) = 0 OR s.id = pyid) AND (IFNULL(empid, 0) = 0 OR s.empid = empid);
  SELECT ROW_COUNT() AS id, IF(ROW_COUNT() = 0, 'No salary of the month to lock', IF(IFNULL(locked, 1) = 1, 'Salary locked', 'Salary unlocked')) AS message;
END //

-- Record the reason code why ESI is not deducted from the employee's salary of the month.
CREATE PROCEDURE pr_updateesireason_py(coid INT, boid INT, year INT, month INT, gradeid INT, empid INT, reasoncode INT)
BEGIN
  UPDATE pysalary s SET s.esireason = reasoncode, s.modifiedon = NOW()
   WHERE s.empid = empid AND s.year = year AND s.month = month AND s.salarytype = 'S';
  IF ROW_COUNT() = 0 THEN
    SELECT 0 AS id, 'No salary of the month for the employee' AS message;
  ELSE
    SELECT s.id, 'Updated successfully' AS message FROM pysalary s WHERE s.empid = empid AND s.year = year AND s.month = month AND s.salarytype = 'S';
  END IF;
END //

-- The employee's GHR rows of the month, then the employee's grade and gross.
CREATE PROCEDURE pr_getemployeeghrdetail_py(coid INT, boid INT, fyid INT, userid INT, empid INT, year INT, month INT)
BEGIN
  SELECT r.id, r.empid, r.gradeid, r.year, r.month, r.ghrdays, r.ghrhrs, r.ghrrate, r.ghramt, r.ghrongross, r.doublerateghr, r.editghrrate,
         r.editghramt, r.coid, r.boid, r.fyid
    FROM pyghr r WHERE r.empid = empid AND r.year = year AND r.month = month ORDER BY r.id;
  SELECT e.empid, MAX(e.gradeid) AS gradeid, MAX(e.grosspay) AS grosspay FROM db_masters.emp_salary e WHERE e.empid = empid AND IFNULL(e.isactive, 1) = 1 GROUP BY e.empid;
END //

-- Replace the GHR rows of each employee and month in hdrtvp.
CREATE PROCEDURE pr_saveghrdetailpy(statementtype VARCHAR(20), userid VARCHAR(20), hdrtvp LONGTEXT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_ghr AS
    SELECT NULLIF(j.empid, '') AS empid, NULLIF(j.gradeid, '') AS gradeid, NULLIF(j.year, '') AS year, NULLIF(j.month, '') AS month,
           NULLIF(j.ghrdays, '') AS ghrdays, NULLIF(j.ghrhrs, '') AS ghrhrs, NULLIF(j.ghrrate, '') AS ghrrate, NULLIF(j.ghramt, '') AS ghramt,
           fn_pybit(j.ghrongross) AS ghrongross, fn_pybit(j.doublerateghr) AS doublerateghr, NULLIF(j.editghrrate, '') AS editghrrate,
           NULLIF(j.editghramt, '') AS editghramt, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid
      FROM JSON_TABLE(hdrtvp, '$[*]' COLUMNS(
             empid VARCHAR(20) PATH '$.empid', gradeid VARCHAR(20) PATH '$.gradeid', year VARCHAR(10) PATH '$.year', month VARCHAR(10) PATH '$.month',
             ghrdays VARCHAR(20) PATH '$.ghrdays', ghrhrs VARCHAR(20) PATH '$.ghrhrs', ghrrate VARCHAR(20) PATH '$.ghrrate', ghramt VARCHAR(20) PATH '$.ghramt',
             ghrongross VARCHAR(10) PATH '$.ghrongross', doublerateghr VARCHAR(10) PATH '$.doublerateghr', editghrrate VARCHAR(20) PATH '$.editghrrate',
             editghramt VARCHAR(20) PATH '$.editghramt', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_ghr) OR EXISTS (SELECT 1 FROM tmp_ghr t WHERE t.empid IS NULL OR t.year IS NULL OR IFNULL(t.month, 0) NOT BETWEEN 1 AND 12) THEN
    SELECT 0 AS id, 'Employee, year and month are required' AS message;
  ELSE
    DELETE r FROM pyghr r JOIN tmp_ghr t ON t.empid = r.empid AND t.year = r.year AND t.month = r.month;
    INSERT INTO pyghr (coid, boid, fyid, empid, gradeid, year, month, ghrdays, ghrhrs, ghrrate, ghramt, ghrongross, doublerateghr, editghrrate, editghramt, createdby)
      SELECT t.coid, t.boid, t.fyid, t.empid, t.gradeid, t.year, t.month, t.ghrdays, t.ghrhrs, t.ghrrate, t.ghramt, t.ghrongross, t.doublerateghr,
             t.editghrrate, t.editghramt, NULLIF(userid, '') FROM tmp_ghr t;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ghr;
END //

-- The employees who have pay heads (of the grade, matching search), with grade and gross.
CREATE PROCEDURE pr_getemployeelistpergrade_py(coid INT, boid INT, gradeid INT, search VARCHAR(200), useraccesstoken VARCHAR(1000))
BEGIN
  SELECT m.id, m.empno, m.empname, x.gradeid, g.gradecode, x.grosspay
    FROM (SELECT e.empid, MAX(e.gradeid) AS gradeid, MAX(e.grosspay) AS grosspay FROM db_masters.emp_salary e WHERE IFNULL(e.isactive, 1) = 1 GROUP BY e.empid) x
    JOIN db_masters.employee m ON m.id = x.empid LEFT JOIN pygrade g ON g.id = x.gradeid
   WHERE (IFNULL(coid, 0) = 0 OR m.coid = coid) AND (IFNULL(gradeid, 0) = 0 OR x.gradeid = gradeid)
     AND (IFNULL(search, '') = '' OR m.empname LIKE CONCAT('%', search, '%') OR m.empno LIKE CONCAT('%', search, '%'))
   ORDER BY m.empno;
END //

DELIMITER ;

DELIMITER //

-- Lookups of the arrear screen: the employees (of the grade), then for each salary of the employee(s) from fromDate to toDate
-- the gross paid and the gross now, then for each earning head with the arrear flag what was paid and what is due now.
CREATE PROCEDURE pr_getcommonapiarear_py(coid INT, boid INT, fyid INT, userid INT, fromDate DATE, toDate DATE, gradeid INT, empid INT)
BEGIN
  SELECT m.id, m.empno, m.empname, x.gradeid, x.grosspay
    FROM (SELECT e.empid, MAX(e.gradeid) AS gradeid, MAX(e.grosspay) AS grosspay FROM db_masters.emp_salary e WHERE IFNULL(e.isactive, 1) = 1 GROUP BY e.empid) x
    JOIN db_masters.employee m ON m.id = x.empid
   WHERE (IFNULL(coid, 0) = 0 OR m.coid = coid) AND (IFNULL(gradeid, 0) = 0 OR x.gradeid = gradeid) ORDER BY m.empno;
  CREATE OR REPLACE TEMPORARY TABLE tmp_ar AS
    SELECT s.id AS pyid, s.empid, s.gradeid, s.year, s.month, s.monthday, s.workday, s.grosspay AS oldgrosspay,
           (SELECT MAX(e.grosspay) FROM db_masters.emp_salary e WHERE e.empid = s.empid AND IFNULL(e.isactive, 1) = 1) AS grosspay
      FROM pysalary s
     WHERE s.coid <=> coid AND s.salarytype = 'S' AND (IFNULL(gradeid, 0) = 0 OR s.gradeid = gradeid) AND (IFNULL(empid, 0) = 0 OR s.empid = empid)
       AND MAKEDATE(s.year, 1) + INTERVAL (s.month - 1) MONTH BETWEEN DATE_FORMAT(IFNULL(fromDate, '1000-01-01'), '%Y-%m-01') AND IFNULL(toDate, '9999-12-31');
  SELECT a.pyid, a.empid, m.empno, m.empname, a.gradeid, a.year, a.month, a.monthday, a.workday, a.workday AS arrearday, a.oldgrosspay, a.grosspay,
         ROUND((a.grosspay - a.oldgrosspay) * a.workday / a.monthday, 2) AS grossarrear
    FROM tmp_ar a JOIN db_masters.employee m ON m.id = a.empid ORDER BY m.empno, a.year, a.month;
  SELECT a.pyid, d.headid AS allowanceid, h.head, d.calculatedamt AS amount,
         ROUND(fn_pyheadrate(a.empid, a.gradeid, d.headid) * IF(h.workdays = 1, a.workday / a.monthday, 1), 2) - d.calculatedamt AS calculatedamt
    FROM tmp_ar a JOIN pysalarydtl d ON d.pyid = a.pyid AND d.isother = 0 AND d.catgid = 1 JOIN pymsthead h ON h.id = d.headid
   WHERE IFNULL(h.arrear, 1) = 1 ORDER BY a.pyid, d.headid;
  DROP TEMPORARY TABLE tmp_ar;
END //

-- Save the arrears (arreartvp, one row a month of an employee) with their heads (allwtvp, pyarrearid = the id of its row in arreartvp);
-- an employee's arrear of a month is saved once.
CREATE PROCEDURE pr_savesalaryarear_py(arreartvp LONGTEXT, allwtvp LONGTEXT, coid INT, boid INT, fyid INT, userid INT)
BEGIN
  DECLARE v_first INT;
  CREATE OR REPLACE TEMPORARY TABLE tmp_ah AS
    SELECT j.n, NULLIF(j.id, '') AS refid, NULLIF(j.empid, '') AS empid, db_general.fn_todate(j.fromdate) AS fromdate, db_general.fn_todate(j.todate) AS todate,
           NULLIF(j.gradeid, '') AS gradeid, NULLIF(j.year, '') AS year, NULLIF(j.month, '') AS month, NULLIF(j.workday, '') AS workday,
           NULLIF(j.arrearday, '') AS arrearday, NULLIF(j.basicarrear, '') AS basicarrear, NULLIF(j.grosspay, '') AS grosspay,
           NULLIF(j.oldgrosspay, '') AS oldgrosspay, 0 AS newid
      FROM JSON_TABLE(arreartvp, '$[*]' COLUMNS(n FOR ORDINALITY,
             id VARCHAR(20) PATH '$.id', empid VARCHAR(20) PATH '$.empid', fromdate VARCHAR(30) PATH '$.fromdate', todate VARCHAR(30) PATH '$.todate',
             gradeid VARCHAR(20) PATH '$.gradeid', year VARCHAR(10) PATH '$.year', month VARCHAR(10) PATH '$.month', workday VARCHAR(20) PATH '$.workday',
             arrearday VARCHAR(20) PATH '$.arrearday', basicarrear VARCHAR(20) PATH '$.basicarrear', grosspay VARCHAR(20) PATH '$.grosspay',
             oldgrosspay VARCHAR(20) PATH '$.oldgrosspay')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_ah) OR EXISTS (SELECT 1 FROM tmp_ah t WHERE t.empid IS NULL OR t.year IS NULL OR IFNULL(t.month, 0) NOT BETWEEN 1 AND 12) THEN
    SELECT 0 AS id, 'Employee, year and month are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_ah t JOIN pyarrear a ON a.empid = t.empid AND a.year = t.year AND a.month = t.month) THEN
    SELECT 0 AS id, 'Arrear of this month is already saved' AS message;
  ELSE
    INSERT INTO pyarrear (coid, boid, fyid, empid, fromdate, todate, gradeid, year, month, workday, arrearday, basicarrear, grosspay, oldgrosspay, createdby)
      SELECT coid, boid, fyid, t.empid, t.fromdate, t.todate, t.gradeid, t.year, t.month, t.workday, t.arrearday, t.basicarrear, t.grosspay, t.oldgrosspay, userid
        FROM tmp_ah t ORDER BY t.n;
    SET v_first = LAST_INSERT_ID();
    UPDATE tmp_ah t SET t.newid = v_first + t.n - 1;
    INSERT INTO pyarreardtl (pyarrearid, allowanceid, amount, calculatedamt)
      SELECT t.newid, NULLIF(j.allowanceid, ''), NULLIF(j.amount, ''), NULLIF(j.calculatedamt, '')
        FROM JSON_TABLE(IFNULL(allwtvp, '[]'), '$[*]' COLUMNS(pyarrearid VARCHAR(20) PATH '$.pyarrearid', allowanceid VARCHAR(20) PATH '$.allowanceid',
               amount VARCHAR(20) PATH '$.amount', calculatedamt VARCHAR(20) PATH '$.calculatedamt')) j
        JOIN tmp_ah t ON t.refid = j.pyarrearid OR (SELECT COUNT(*) FROM tmp_ah) = 1;
    SELECT v_first AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ah;
END //

-- The arrears saved for the month (of a grade, or the arrear pyid), with the arrear of each.
CREATE PROCEDURE pr_getemployeepayarreardetail_py(coid INT, boid INT, fyid INT, userid INT, year INT, month INT, pyid INT, gradeid INT)
BEGIN
  SELECT a.id AS pyid, a.empid, m.empno, m.empname, a.gradeid, a.fromdate, a.todate, a.year, a.month, a.workday, a.arrearday, a.basicarrear,
         a.oldgrosspay, a.grosspay, (SELECT IFNULL(SUM(d.calculatedamt), 0) FROM pyarreardtl d WHERE d.pyarrearid = a.id) AS arrearamount
    FROM pyarrear a JOIN db_masters.employee m ON m.id = a.empid
   WHERE a.coid <=> coid AND a.year = year AND a.month = month AND (IFNULL(pyid, 0) = 0 OR a.id = pyid) AND (IFNULL(gradeid, 0) = 0 OR a.gradeid = gradeid)
   ORDER BY m.empno;
END //

-- The heads (of a category) of the employee's arrear of the month.
CREATE PROCEDURE pr_arrearallowdeductionslist_py(coid INT, boid INT, empid INT, catgid INT, year INT, month INT)
BEGIN
  SELECT d.id, d.pyarrearid, d.allowanceid, h.head, h.catgid, d.amount, d.calculatedamt
    FROM pyarrear a JOIN pyarreardtl d ON d.pyarrearid = a.id LEFT JOIN pymsthead h ON h.id = d.allowanceid
   WHERE a.empid = empid AND a.year = year AND a.month = month AND (IFNULL(catgid, 0) = 0 OR h.catgid = catgid)
   ORDER BY d.id;
END //

-- The month's salaries (of a grade) as one row an employee: EmpId, EmpNo, workday, monthday, a column a pay head (named as the head,
-- spaces as _), PF, ESI, PROF_TAX, LWF: what Saveimportsalarydata reads.
CREATE PROCEDURE pr_getallsalarydatatoexport_py(coid INT, boid INT, gradeid INT, month INT, year INT)
BEGIN
  SET @pycols = (SELECT GROUP_CONCAT(CONCAT(', SUM(IF(d.headid = ', h.id, ', d.calculatedamt, 0)) AS `', REPLACE(h.head, ' ', '_'), '`') ORDER BY h.catgid, h.id SEPARATOR '')
                   FROM pymsthead h
                  WHERE h.coid <=> coid AND h.isactive = 1 AND REPLACE(h.head, ' ', '_') NOT IN ('EmpId', 'EmpNo', 'workday', 'monthday', 'PF', 'ESI', 'PROF_TAX', 'LWF'));
  SET @pysql = CONCAT('SELECT s.empid AS EmpId, m.empno AS EmpNo, s.workday, s.monthday', IFNULL(@pycols, ''),
                      ', s.pf AS PF, s.esi AS ESI, s.proftax AS PROF_TAX, s.lwf AS LWF',
                      ' FROM db_hr.pysalary s JOIN db_masters.employee m ON m.id = s.empid LEFT JOIN db_hr.pysalarydtl d ON d.pyid = s.id',
                      ' WHERE s.salarytype = ''S'' AND s.coid <=> ', IFNULL(coid, 'NULL'), ' AND s.year = ', IFNULL(year, 0), ' AND s.month = ', IFNULL(month, 0),
                      IF(IFNULL(gradeid, 0) = 0, '', CONCAT(' AND s.gradeid = ', gradeid)),
                      ' GROUP BY s.id, s.empid, m.empno, s.workday, s.monthday, s.pf, s.esi, s.proftax, s.lwf ORDER BY m.empno');
  PREPARE st FROM @pysql;
  EXECUTE st;
  DEALLOCATE PREPARE st;
END //

-- Write the month's salaries of the rows of hdrtvp (columns as pr_getallsalarydatatoexport_py gives them): an employee by EmpId or EmpNo,
-- a head amount under the head's name (a name that the model salhdrdetails has, since only its properties reach here); PF, ESI, PROF_TAX, LWF as given; totals from them. A locked salary is not written.
CREATE PROCEDURE pr_Saveimportsalarydata(statementtype VARCHAR(20), userid INT, month INT, year INT, coid INT, boid INT, gradeid INT, hdrtvp LONGTEXT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_is AS
    SELECT j.n, COALESCE(NULLIF(j.EmpId, ''), (SELECT MAX(m.id) FROM db_masters.employee m WHERE m.empno = j.EmpNo AND m.coid <=> coid)) AS empid,
           NULLIF(j.workday, '') AS workday, NULLIF(j.monthday, '') AS monthday, IFNULL(NULLIF(j.PF, ''), 0) AS pf, IFNULL(NULLIF(j.ESI, ''), 0) AS esi,
           IFNULL(NULLIF(j.PROF_TAX, ''), 0) AS proftax, IFNULL(NULLIF(j.LWF, ''), 0) AS lwf, CAST(NULL AS INT) AS pyid
      FROM JSON_TABLE(hdrtvp, '$[*]' COLUMNS(n FOR ORDINALITY, EmpId VARCHAR(20) PATH '$.EmpId', EmpNo VARCHAR(200) PATH '$.EmpNo',
             workday VARCHAR(20) PATH '$.workday', monthday VARCHAR(20) PATH '$.monthday', PF VARCHAR(20) PATH '$.PF', ESI VARCHAR(20) PATH '$.ESI',
             PROF_TAX VARCHAR(20) PATH '$.PROF_TAX', LWF VARCHAR(20) PATH '$.LWF')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_is) OR EXISTS (SELECT 1 FROM tmp_is t LEFT JOIN db_masters.employee m ON m.id = t.empid WHERE m.id IS NULL) THEN
    SELECT 0 AS id, 'Every row needs an existing EmpId or EmpNo' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_is t JOIN pysalary s ON s.empid = t.empid AND s.year = year AND s.month = month AND s.salarytype = 'S' AND s.locked = 1) THEN
    SELECT 0 AS id, 'Salary of this month is locked' AS message;
  ELSE
    INSERT INTO pysalary (coid, boid, empid, year, month, createdby, fyid)
      SELECT coid, boid, t.empid, year, month, userid, (SELECT f.id FROM db_general.financialyear f
                                                         WHERE f.coid <=> coid AND MAKEDATE(year, 1) + INTERVAL (month - 1) MONTH BETWEEN f.fromdate AND f.todate LIMIT 1)
        FROM tmp_is t WHERE NOT EXISTS (SELECT 1 FROM pysalary s WHERE s.empid = t.empid AND s.year = year AND s.month = month AND s.salarytype = 'S');
    UPDATE tmp_is t SET t.pyid = (SELECT s.id FROM pysalary s WHERE s.empid = t.empid AND s.year = year AND s.month = month AND s.salarytype = 'S');
    UPDATE pysalary s JOIN tmp_is t ON t.pyid = s.id
       SET s.gradeid = IFNULL(NULLIF(gradeid, 0), (SELECT MAX(e.gradeid) FROM db_masters.emp_salary e WHERE e.empid = s.empid AND IFNULL(e.isactive, 1) = 1)),
           s.grosspay = (SELECT MAX(e.grosspay) FROM db_masters.emp_salary e WHERE e.empid = s.empid AND IFNULL(e.isactive, 1) = 1),
           s.workday = t.workday, s.monthday = t.monthday, s.modifiedby = userid, s.modifiedon = NOW();
    DELETE d FROM pysalarydtl d JOIN tmp_is t ON t.pyid = d.pyid;
    INSERT INTO pysalarydtl (pyid, headid, catgid, amount, calculatedamt)
      SELECT v.pyid, v.headid, v.catgid, v.amt, v.amt
        FROM (SELECT t.pyid, h.id AS headid, h.catgid, CAST(JSON_VALUE(hdrtvp, CONCAT('$[', t.n - 1, '].', REPLACE(h.head, ' ', '_'))) AS DECIMAL(12,2)) AS amt
                FROM tmp_is t JOIN pymsthead h ON h.coid <=> coid AND h.isactive = 1) v
       WHERE IFNULL(v.amt, 0) <> 0;
    UPDATE pysalary s JOIN tmp_is t ON t.pyid = s.id
       SET s.earnings = (SELECT IFNULL(SUM(d.calculatedamt), 0) FROM pysalarydtl d WHERE d.pyid = s.id AND d.catgid = 1),
           s.pf = t.pf, s.esi = t.esi, s.proftax = t.proftax, s.lwf = t.lwf,
           s.deductions = (SELECT IFNULL(SUM(d.calculatedamt), 0) FROM pysalarydtl d WHERE d.pyid = s.id AND d.catgid = 2) + t.pf + t.esi + t.proftax + t.lwf;
    UPDATE pysalary s JOIN tmp_is t ON t.pyid = s.id SET s.netpay = s.earnings - s.deductions;
    SELECT (SELECT COUNT(*) FROM tmp_is) AS id, CONCAT((SELECT COUNT(*) FROM tmp_is), ' salaries imported') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_is;
END //

-- The employees' pay heads, one row a head: what Saveimportempheadsdata reads.
CREATE PROCEDURE pr_getallempheadstoexport_py(coid INT, boid INT)
BEGIN
  SELECT e.id, e.empid, e.catgid, m.empno, m.empname, g.gradecode, e.headid, e.gradeid, h.head, e.amount, e.grosspay, e.grosspercentage
    FROM db_masters.emp_salary e JOIN db_masters.employee m ON m.id = e.empid LEFT JOIN pygrade g ON g.id = e.gradeid LEFT JOIN pymsthead h ON h.id = e.headid
   WHERE IFNULL(e.isactive, 1) = 1 AND (IFNULL(coid, 0) = 0 OR m.coid = coid)
   ORDER BY m.empno, e.catgid, e.headid;
END //

-- Replace the pay heads of each employee in hdrtvp (employee by empid or empno, head by headid or name, grade by gradeid or gradecode).
CREATE PROCEDURE pr_Saveimportempheadsdata(statementtype VARCHAR(20), userid INT, coid INT, boid INT, hdrtvp LONGTEXT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_ie AS
    SELECT COALESCE(NULLIF(j.empid, ''), (SELECT MAX(m.id) FROM db_masters.employee m WHERE m.empno = j.empno AND m.coid <=> coid)) AS empid,
           COALESCE(NULLIF(j.headid, ''), (SELECT MAX(h.id) FROM pymsthead h WHERE h.head = j.head AND h.coid <=> coid)) AS headid,
           COALESCE(NULLIF(j.gradeid, ''), (SELECT MAX(g.id) FROM pygrade g WHERE g.gradecode = j.gradecode AND g.coid <=> coid)) AS gradeid,
           NULLIF(j.catgid, '') AS catgid, NULLIF(j.amount, '') AS amount, NULLIF(j.grosspay, '') AS grosspay, NULLIF(j.grosspercentage, '') AS grosspercentage
      FROM JSON_TABLE(hdrtvp, '$[*]' COLUMNS(empid VARCHAR(20) PATH '$.empid', catgid VARCHAR(20) PATH '$.catgid', empno VARCHAR(200) PATH '$.empno',
             gradecode VARCHAR(50) PATH '$.gradecode', headid VARCHAR(20) PATH '$.headid', gradeid VARCHAR(20) PATH '$.gradeid', head VARCHAR(100) PATH '$.head',
             amount VARCHAR(20) PATH '$.amount', grosspay VARCHAR(20) PATH '$.grosspay', grosspercentage VARCHAR(20) PATH '$.grosspercentage')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_ie) OR EXISTS (SELECT 1 FROM tmp_ie t LEFT JOIN db_masters.employee m ON m.id = t.empid WHERE m.id IS NULL) THEN
    SELECT 0 AS id, 'Every row needs an existing empid or empno' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_ie t WHERE t.gradeid IS NULL OR t.grosspay IS NULL) THEN
    SELECT 0 AS id, 'Grade and gross pay are required' AS message;
  ELSE
    DELETE e FROM db_masters.emp_salary e WHERE e.empid IN (SELECT t.empid FROM tmp_ie t);
    INSERT INTO db_masters.emp_salary (coid, boid, empid, catgid, headid, gradeid, grosspay, grosspercentage, amount, isactive, createdby, createdon)
      SELECT coid, boid, t.empid, COALESCE(t.catgid, h.catgid), t.headid, t.gradeid, t.grosspay, t.grosspercentage, t.amount, 1, userid, NOW()
        FROM tmp_ie t LEFT JOIN pymsthead h ON h.id = t.headid;
    SELECT (SELECT COUNT(DISTINCT t.empid) FROM tmp_ie t) AS id, CONCAT((SELECT COUNT(*) FROM tmp_ie), ' pay heads imported') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ie;
END //

DELIMITER ;

DELIMITER //

-- A page of the employees who left (in the month and year when given, of the ids in empid) with their last salary; then the total count.
CREATE PROCEDURE pr_getleftemployeeslist_py(PageNumber INT, Pagesize INT, coid INT, boid INT, fyid INT, userid INT, month INT, year INT,
                                            empid VARCHAR(1000), sort VARCHAR(50), sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS m.id AS empid, m.empno, m.empname, m.doj, m.dol, m.reasonofdol, s.year AS lastyear, s.month AS lastmonth, s.netpay AS lastnetpay
    FROM db_masters.employee m
    LEFT JOIN pysalary s ON s.id = (SELECT s2.id FROM pysalary s2 WHERE s2.empid = m.id AND s2.salarytype = 'S' ORDER BY s2.year DESC, s2.month DESC LIMIT 1)
   WHERE m.dol IS NOT NULL AND (IFNULL(coid, 0) = 0 OR m.coid = coid)
     AND (IFNULL(month, 0) = 0 OR MONTH(m.dol) = month) AND (IFNULL(year, 0) = 0 OR YEAR(m.dol) = year) AND (IFNULL(empid, '') = '' OR FIND_IN_SET(m.id, empid))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'empname', m.empname, IF(sort = 'dol', m.dol, m.empno)), NULL) DESC,
            IF(sort = 'empname', m.empname, IF(sort = 'dol', m.dol, m.empno))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of salaries (salarytype 'S', newest first) or of arrears ('A'), of a month (a number, or yyyy-mm) and matching search; then the total count.
CREATE PROCEDURE pr_getsalaryhistorylist_py(PageNumber INT, Pagesize INT, coid INT, boid INT, fyid INT, userid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                            salarytype CHAR(1), month VARCHAR(20), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS x.* FROM (
    SELECT 'S' AS salarytype, s.id, s.empid, m.empno, m.empname, s.year, s.month, s.workday, s.grosspay, s.earnings, s.deductions, s.netpay, s.locked
      FROM pysalary s JOIN db_masters.employee m ON m.id = s.empid
     WHERE IFNULL(salarytype, 'S') <> 'A' AND s.coid <=> coid
    UNION ALL
    SELECT 'A', a.id, a.empid, m.empno, m.empname, a.year, a.month, a.arrearday, a.grosspay,
           (SELECT IFNULL(SUM(d.calculatedamt), 0) FROM pyarreardtl d WHERE d.pyarrearid = a.id), 0,
           (SELECT IFNULL(SUM(d.calculatedamt), 0) FROM pyarreardtl d WHERE d.pyarrearid = a.id), 0
      FROM pyarrear a JOIN db_masters.employee m ON m.id = a.empid
     WHERE salarytype = 'A' AND a.coid <=> coid) x
   WHERE (IFNULL(month, '') = '' OR x.month = month OR CONCAT(x.year, '-', LPAD(x.month, 2, '0')) = month)
     AND (IFNULL(search, '') = '' OR x.empname LIKE CONCAT('%', search, '%') OR x.empno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', IF(sort = 'empname', x.empname, CONCAT(x.year, LPAD(x.month, 2, '0'), LPAD(x.id, 10, '0'))), NULL),
            IF(sort = 'empname', x.empname, CONCAT(x.year, LPAD(x.month, 2, '0'), LPAD(x.id, 10, '0'))) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The salary register of the month: a page of salaries (of a grade, matching search); the total count; the head lines of that page.
CREATE PROCEDURE pr_getsalarylistreport_py(PageNumber INT, Pagesize INT, coid INT, boid INT, fyid INT, userid INT, year INT, month INT, gradeid INT,
                                           sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  CREATE OR REPLACE TEMPORARY TABLE tmp_reg AS
    SELECT SQL_CALC_FOUND_ROWS s.id AS pyid, s.empid, m.empno, m.empname, g.gradecode, s.monthday, s.workday, s.grosspay, s.earnings, s.pf, s.esi,
           s.proftax, s.lwf, s.deductions, s.netpay, s.locked
      FROM pysalary s JOIN db_masters.employee m ON m.id = s.empid LEFT JOIN pygrade g ON g.id = s.gradeid
     WHERE s.coid <=> coid AND s.year = year AND s.month = month AND s.salarytype = 'S' AND (IFNULL(gradeid, 0) = 0 OR s.gradeid = gradeid)
       AND (IFNULL(search, '') = '' OR m.empname LIKE CONCAT('%', search, '%') OR m.empno LIKE CONCAT('%', search, '%'))
     ORDER BY IF(sortorder = 'desc', IF(sort = 'empname', m.empname, m.empno), NULL) DESC, IF(sort = 'empname', m.empname, m.empno)
     LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() INTO @pyregcount;
  SELECT r.* FROM tmp_reg r;
  SELECT @pyregcount AS totalcount;
  SELECT d.pyid, d.headid, h.head, d.catgid, d.calculatedamt AS amount
    FROM tmp_reg r JOIN pysalarydtl d ON d.pyid = r.pyid LEFT JOIN pymsthead h ON h.id = d.headid
   WHERE IFNULL(h.payreg, 1) = 1 ORDER BY d.pyid, d.catgid, d.headid;
  DROP TEMPORARY TABLE tmp_reg;
END //

-- Payslips of the month for the employees in empid (ids separated by commas): the salaries, then their lines (the heads shown on the payslip,
-- and PF, ESI, PROF_TAX, LWF when deducted).
CREATE PROCEDURE pr_payslip(coid INT, boid INT, year INT, month INT, empid VARCHAR(1000))
BEGIN
  SELECT s.id AS pyid, c.name AS company, s.empid, m.empno, m.empname, m.designationid, m.deptid, m.pfno, m.esino, m.uan, m.bankacno, g.gradecode,
         s.year, s.month, s.monthday, s.workday, s.grosspay, s.earnings, s.deductions, s.netpay
    FROM pysalary s JOIN db_masters.employee m ON m.id = s.empid LEFT JOIN pygrade g ON g.id = s.gradeid LEFT JOIN db_general.company c ON c.id = s.coid
   WHERE s.coid <=> coid AND s.year = year AND s.month = month AND s.salarytype = 'S' AND FIND_IN_SET(s.empid, empid)
   ORDER BY m.empno;
  SELECT x.pyid, x.empid, x.head, x.catgid, x.rate, x.amount FROM (
    SELECT s.id AS pyid, s.empid, IFNULL(NULLIF(h.displayname, ''), h.head) AS head, d.catgid, d.amount AS rate, d.calculatedamt AS amount, d.headid * 2 + d.isother AS ord
      FROM pysalary s JOIN pysalarydtl d ON d.pyid = s.id LEFT JOIN pymsthead h ON h.id = d.headid
     WHERE s.coid <=> coid AND s.year = year AND s.month = month AND s.salarytype = 'S' AND FIND_IN_SET(s.empid, empid) AND IFNULL(h.payslip, 1) = 1
    UNION ALL
    SELECT s.id, s.empid, k.head, 2, NULL, CASE k.n WHEN 1 THEN s.pf WHEN 2 THEN s.esi WHEN 3 THEN s.proftax ELSE s.lwf END, 1000000 + k.n
      FROM pysalary s JOIN (SELECT 1 AS n, 'PF' AS head UNION ALL SELECT 2, 'ESI' UNION ALL SELECT 3, 'PROF_TAX' UNION ALL SELECT 4, 'LWF') k
     WHERE s.coid <=> coid AND s.year = year AND s.month = month AND s.salarytype = 'S' AND FIND_IN_SET(s.empid, empid)
       AND CASE k.n WHEN 1 THEN s.pf WHEN 2 THEN s.esi WHEN 3 THEN s.proftax ELSE s.lwf END > 0) x
   ORDER BY x.empid, x.catgid, x.ord;
END //

-- Bonus register from fromDate to toDate: an employee's wages for bonus (the heads with the bonus flag, or the whole earnings when grossbonus),
-- each month up to minwagetocalculatebonus when checkminwage (in proportion to the work days when isworkdays), and bonuspercentage of them.
CREATE PROCEDURE pr_getbonusregister_py(coid INT, boid INT, fyid INT, userid INT, fromDate DATE, toDate DATE, basicdabonus TINYINT, grossbonus TINYINT,
                                        minwagetocalculatebonus INT, checkminwage TINYINT, isworkdays TINYINT, bonuspercentage DECIMAL(9,4))
BEGIN
  SELECT b.empid, m.empno, m.empname, COUNT(*) AS months, SUM(b.workday) AS workdays, SUM(b.wages) AS bonuswages,
         ROUND(SUM(b.wages) * IFNULL(bonuspercentage, 8.33) / 100, 0) AS bonusamount
    FROM (SELECT s.empid, s.workday,
                 IF(checkminwage = 1 AND IFNULL(minwagetocalculatebonus, 0) > 0,
                    LEAST(w.wage, ROUND(minwagetocalculatebonus * IF(isworkdays = 1, s.workday / s.monthday, 1), 2)), w.wage) AS wages
            FROM pysalary s
            JOIN (SELECT s2.id, IF(grossbonus = 1, s2.earnings, (SELECT IFNULL(SUM(d.calculatedamt), 0) FROM pysalarydtl d JOIN pymsthead h ON h.id = d.headid
                                                                  WHERE d.pyid = s2.id AND d.catgid = 1 AND h.bonus = 1)) AS wage
                    FROM pysalary s2) w ON w.id = s.id
           WHERE s.coid <=> coid AND s.salarytype = 'S'
             AND MAKEDATE(s.year, 1) + INTERVAL (s.month - 1) MONTH BETWEEN DATE_FORMAT(IFNULL(fromDate, '1000-01-01'), '%Y-%m-01') AND IFNULL(toDate, '9999-12-31')) b
    JOIN db_masters.employee m ON m.id = b.empid
   GROUP BY b.empid, m.empno, m.empname ORDER BY m.empno;
END //

DELIMITER ;
