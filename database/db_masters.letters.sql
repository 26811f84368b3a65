-- db_masters, letters: document types, the subject and title masters of the letter bank, generated letters (a header and one text per
-- employee); their procedures.

CREATE TABLE documenttype (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL);
CREATE TABLE docsubject (id INT AUTO_INCREMENT PRIMARY KEY, deptid INT, subject VARCHAR(200) NOT NULL, coid INT, boid INT,
  createdby BIGINT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby BIGINT, modifiedon DATETIME);
CREATE TABLE doctitle (id INT AUTO_INCREMENT PRIMARY KEY, subjectid INT, title VARCHAR(200) NOT NULL, coid INT, boid INT,
  createdby BIGINT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby BIGINT, modifiedon DATETIME);
CREATE TABLE generatedletter (id INT AUTO_INCREMENT PRIMARY KEY, documenttype INT, deptid INT, subjectid INT, titleid INT, empids VARCHAR(4000),
  emptype VARCHAR(20), lettertype INT, coid INT, boid INT, createdby BIGINT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby BIGINT,
  modifiedon DATETIME);
CREATE TABLE generatedletterdtl (id INT AUTO_INCREMENT PRIMARY KEY, letterid INT NOT NULL, empid INT, documenttext LONGTEXT);

INSERT INTO documenttype (id, name) VALUES (1, 'Letter'), (2, 'Certificate');

DELIMITER //

-- The letter screens' lists: document types, departments, subjects, titles, employees.
CREATE PROCEDURE pr_commonapiletters(coid INT, boid INT, fyid INT)
BEGIN
  SELECT t.id, t.name FROM documenttype t ORDER BY t.id;
  SELECT d.id, d.name FROM department d WHERE d.isactive = 1 ORDER BY d.name;
  SELECT s.id, s.subject, s.deptid FROM docsubject s WHERE IFNULL(coid, 0) = 0 OR s.coid = coid ORDER BY s.subject;
  SELECT t.id, t.title, t.subjectid FROM doctitle t WHERE IFNULL(coid, 0) = 0 OR t.coid = coid ORDER BY t.title;
  SELECT e.id, e.empno, e.empname, e.deptid FROM employee e WHERE e.isactive = 1 AND (IFNULL(coid, 0) = 0 OR e.coid = coid) ORDER BY e.empname;
END //

-- A page of the employees of the template's department (all when it has none), each with whether a letter of that kind was generated
-- for them; then the total count.
CREATE PROCEDURE pr_getletteremployees(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                       letterid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS e.id AS empid, e.empno, e.empname, e.deptid, d.name AS department,
         EXISTS (SELECT 1 FROM generatedletter h JOIN generatedletterdtl g ON g.letterid = h.id
                  WHERE g.empid = e.id AND h.documenttype <=> l.documenttype AND h.subjectid <=> l.subjectid AND h.titleid <=> l.titleid) AS generated
    FROM db_general.letterbank l JOIN employee e ON l.deptid IS NULL OR e.deptid = l.deptid LEFT JOIN department d ON d.id = e.deptid
   WHERE l.id = letterid AND e.isactive = 1 AND (IFNULL(coid, 0) = 0 OR e.coid = coid)
   ORDER BY IF(sortorder = 'desc', IF(sort = 'empname', e.empname, LPAD(e.id, 10, '0')), NULL) DESC,
            IF(sort = 'empname', e.empname, LPAD(e.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Insert or Update a subject of a department; a subject is unique within its department.
CREATE PROCEDURE pr_savedocsubject(statementtype VARCHAR(20), coid INT, boid INT, userid BIGINT, id INT, deptid INT, subject VARCHAR(200))
BEGIN
  IF IFNULL(TRIM(subject), '') = '' THEN
    SELECT 0 AS id, 'Subject is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM docsubject s WHERE s.subject = subject AND s.deptid <=> deptid AND (statementtype = 'Insert' OR s.id <> id)) THEN
    SELECT 0 AS id, 'Subject already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO docsubject (deptid, subject, coid, boid, createdby) VALUES (deptid, subject, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM docsubject s WHERE s.id = id) THEN
    UPDATE docsubject s SET s.deptid = deptid, s.subject = subject, s.modifiedby = userid, s.modifiedon = NOW() WHERE s.id = id;
    SELECT id AS id, 'Saved successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Subject not found or unknown statement type ', statementtype) AS message;
  END IF;
END //

-- Insert or Update a title of a subject; a title is unique within its subject.
CREATE PROCEDURE pr_savedoctitle(statementtype VARCHAR(20), coid INT, boid INT, userid BIGINT, id INT, subjectid INT, title VARCHAR(200))
BEGIN
  IF IFNULL(TRIM(title), '') = '' THEN
    SELECT 0 AS id, 'Title is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM doctitle t WHERE t.title = title AND t.subjectid <=> subjectid AND (statementtype = 'Insert' OR t.id <> id)) THEN
    SELECT 0 AS id, 'Title already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO doctitle (subjectid, title, coid, boid, createdby) VALUES (subjectid, title, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM doctitle t WHERE t.id = id) THEN
    UPDATE doctitle t SET t.subjectid = subjectid, t.title = title, t.modifiedby = userid, t.modifiedon = NOW() WHERE t.id = id;
    SELECT id AS id, 'Saved successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Title not found or unknown statement type ', statementtype) AS message;
  END IF;
END //

-- Insert (or Update, naming the header by its id) a generated letter: the header and one text per employee, which replace the old ones.
CREATE PROCEDURE pr_savegeneratedLetter(statementtype VARCHAR(20), userid BIGINT, hdrarray LONGTEXT, dtlarray LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DROP TEMPORARY TABLE IF EXISTS tmp_hdr;
  CREATE TEMPORARY TABLE tmp_hdr AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.documenttype, '') AS documenttype, NULLIF(j.deptid, '') AS deptid, NULLIF(j.subjectid, '') AS subjectid,
           NULLIF(j.titleid, '') AS titleid, j.empids, j.emptype, NULLIF(j.lettertype, '') AS lettertype, NULLIF(j.coid, '') AS coid,
           NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(hdrarray, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', documenttype VARCHAR(20) PATH '$.documenttype', deptid VARCHAR(20) PATH '$.deptid',
             subjectid VARCHAR(20) PATH '$.subjectid', titleid VARCHAR(20) PATH '$.titleid', empids VARCHAR(4000) PATH '$.empids',
             emptype VARCHAR(20) PATH '$.emptype', lettertype VARCHAR(20) PATH '$.lettertype', coid VARCHAR(20) PATH '$.coid',
             boid VARCHAR(20) PATH '$.boid')) j
     LIMIT 1;
  DROP TEMPORARY TABLE IF EXISTS tmp_dtl;
  CREATE TEMPORARY TABLE tmp_dtl AS
    SELECT NULLIF(j.empid, '') AS empid, j.documenttext
      FROM JSON_TABLE(dtlarray, '$[*]' COLUMNS(empid VARCHAR(20) PATH '$.empid', documenttext LONGTEXT PATH '$.documenttext')) j;
  SELECT t.id INTO v_id FROM tmp_hdr t;
  IF NOT EXISTS (SELECT 1 FROM tmp_hdr t) OR NOT EXISTS (SELECT 1 FROM tmp_dtl d WHERE d.empid IS NOT NULL AND IFNULL(d.documenttext, '') <> '') THEN
    SELECT 0 AS id, 'A letter needs at least one employee with a text' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM generatedletter h WHERE h.id = v_id) THEN
    SELECT 0 AS id, 'Letter not found' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO generatedletter (createdby) VALUES (userid);
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE generatedletter h SET h.modifiedby = userid, h.modifiedon = NOW() WHERE h.id = v_id;
    END IF;
    UPDATE generatedletter h JOIN tmp_hdr t
       SET h.documenttype = t.documenttype, h.deptid = t.deptid, h.subjectid = t.subjectid, h.titleid = t.titleid, h.empids = t.empids,
           h.emptype = t.emptype, h.lettertype = t.lettertype, h.coid = t.coid, h.boid = t.boid
     WHERE h.id = v_id;
    DELETE g FROM generatedletterdtl g WHERE g.letterid = v_id;
    INSERT INTO generatedletterdtl (letterid, empid, documenttext) SELECT v_id, d.empid, d.documenttext FROM tmp_dtl d WHERE d.empid IS NOT NULL;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_hdr;
  DROP TEMPORARY TABLE tmp_dtl;
END //

-- A page of the generated letters (subject, title or employee name LIKE search; department and subject ids when given), then the count.
CREATE PROCEDURE pr_getgeneratedletterlist(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                           search VARCHAR(200), dept VARCHAR(20), subject VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id, h.documenttype, t.name AS documenttypename, h.deptid, d.name AS department, h.subjectid, s.subject,
         h.titleid, ti.title, h.empids, h.emptype, h.lettertype,
         (SELECT GROUP_CONCAT(e.empname ORDER BY e.empname SEPARATOR ', ') FROM generatedletterdtl g JOIN employee e ON e.id = g.empid
           WHERE g.letterid = h.id) AS employees, h.createdon
    FROM generatedletter h LEFT JOIN documenttype t ON t.id = h.documenttype LEFT JOIN department d ON d.id = h.deptid
         LEFT JOIN docsubject s ON s.id = h.subjectid LEFT JOIN doctitle ti ON ti.id = h.titleid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(dept, '') = '' OR h.deptid = dept) AND (IFNULL(subject, '') = '' OR h.subjectid = subject)
     AND (IFNULL(search, '') = '' OR s.subject LIKE CONCAT('%', search, '%') OR ti.title LIKE CONCAT('%', search, '%')
          OR EXISTS (SELECT 1 FROM generatedletterdtl g JOIN employee e ON e.id = g.empid
                      WHERE g.letterid = h.id AND e.empname LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'subject', s.subject, LPAD(h.id, 10, '0')), NULL) DESC,
            IF(sort = 'subject', s.subject, LPAD(h.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The header, then each employee's letter (the text in the 4th column).
CREATE PROCEDURE pr_getgeneratedletterdata(coid INT, boid INT, id INT)
BEGIN
  SELECT h.id, h.documenttype, h.deptid, h.subjectid, h.titleid, h.empids, h.emptype, h.lettertype, h.coid, h.boid, h.createdby, h.createdon
    FROM generatedletter h WHERE h.id = id;
  SELECT g.id, g.letterid, g.empid, g.documenttext, e.empno, e.empname
    FROM generatedletterdtl g LEFT JOIN employee e ON e.id = g.empid WHERE g.letterid = id ORDER BY g.id;
END //

-- One employee's letter (the text in the 4th column).
CREATE PROCEDURE pr_getgeneratedletterempdata(coid INT, boid INT, id BIGINT, empid BIGINT)
BEGIN
  SELECT g.id, g.letterid, g.empid, g.documenttext, e.empno, e.empname
    FROM generatedletterdtl g LEFT JOIN employee e ON e.id = g.empid WHERE g.letterid = id AND g.empid = empid;
END //

DELIMITER ;
