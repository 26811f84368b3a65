-- db_general, the HR letter bank: letter templates by document type, department, subject, title and letter type; their procedures.

CREATE TABLE letterbank (id INT AUTO_INCREMENT PRIMARY KEY, documenttype INT, deptid INT, subjectid INT, titleid INT, documenttext LONGTEXT,
  lettertype INT, coid INT, boid INT, createdby BIGINT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby BIGINT, modifiedon DATETIME);

DELIMITER //

-- A page of the letter templates (subject, title or text LIKE search; department and subject ids when given), then the total count.
CREATE PROCEDURE pr_getletterbanklist(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                      search VARCHAR(200), dept VARCHAR(20), subject VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS l.id, l.documenttype, t.name AS documenttypename, l.deptid, d.name AS department, l.subjectid, s.subject,
         l.titleid, ti.title, l.lettertype, l.coid, l.boid, l.createdon
    FROM letterbank l LEFT JOIN db_masters.documenttype t ON t.id = l.documenttype LEFT JOIN db_masters.department d ON d.id = l.deptid
         LEFT JOIN db_masters.docsubject s ON s.id = l.subjectid LEFT JOIN db_masters.doctitle ti ON ti.id = l.titleid
   WHERE (IFNULL(coid, 0) = 0 OR l.coid = coid) AND (IFNULL(dept, '') = '' OR l.deptid = dept) AND (IFNULL(subject, '') = '' OR l.subjectid = subject)
     AND (IFNULL(search, '') = '' OR s.subject LIKE CONCAT('%', search, '%') OR ti.title LIKE CONCAT('%', search, '%')
          OR l.documenttext LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'subject', s.subject, IF(sort = 'title', ti.title, LPAD(l.id, 10, '0'))), NULL) DESC,
            IF(sort = 'subject', s.subject, IF(sort = 'title', ti.title, LPAD(l.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getletterbankdata(coid INT, boid INT, id INT)
BEGIN
  SELECT l.id, l.documenttype, l.deptid, l.subjectid, l.titleid, l.documenttext, l.lettertype, l.coid, l.boid, l.createdby, l.createdon
    FROM letterbank l WHERE l.id = id;
END //

-- Insert or Update a template; one template per document type, department, subject, title and letter type.
CREATE PROCEDURE pr_saveletter_banks(statementtype VARCHAR(20), coid INT, boid INT, userid BIGINT, id INT, documenttype INT, deptid INT,
                                     subject INT, title INT, documenttext LONGTEXT, lettertype INT)
BEGIN
  IF IFNULL(TRIM(documenttext), '') = '' THEN
    SELECT 0 AS id, 'Letter text is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM letterbank l WHERE l.documenttype <=> documenttype AND l.deptid <=> deptid AND l.subjectid <=> subject
                    AND l.titleid <=> title AND l.lettertype <=> lettertype AND (statementtype = 'Insert' OR l.id <> id)) THEN
    SELECT 0 AS id, 'A letter for this document type, department, subject and title already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO letterbank (documenttype, deptid, subjectid, titleid, documenttext, lettertype, coid, boid, createdby)
      VALUES (documenttype, deptid, subject, title, documenttext, lettertype, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM letterbank l WHERE l.id = id) THEN
    UPDATE letterbank l SET l.documenttype = documenttype, l.deptid = deptid, l.subjectid = subject, l.titleid = title,
           l.documenttext = documenttext, l.lettertype = lettertype, l.modifiedby = userid, l.modifiedon = NOW()
     WHERE l.id = id;
    SELECT id AS id, 'Saved successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Letter not found or unknown statement type ', statementtype) AS message;
  END IF;
END //

-- The template of the document type, department, subject, title and letter type, if there is one.
CREATE PROCEDURE pr_checkletterexistdata(doccatgid INT, deptid INT, subid INT, titleid INT, lettertype INT)
BEGIN
  SELECT l.id, l.documenttype, l.deptid, l.subjectid, l.titleid, l.lettertype FROM letterbank l
   WHERE l.documenttype <=> doccatgid AND l.deptid <=> deptid AND l.subjectid <=> subid AND l.titleid <=> titleid AND l.lettertype <=> lettertype;
END //

-- The same template with its text.
CREATE PROCEDURE pr_getletterdocumentdata(doccatgid INT, deptid INT, subid INT, titleid INT, lettertype INT)
BEGIN
  SELECT l.id, l.documenttype, l.deptid, l.subjectid, l.titleid, l.lettertype, l.documenttext FROM letterbank l
   WHERE l.documenttype <=> doccatgid AND l.deptid <=> deptid AND l.subjectid <=> subid AND l.titleid <=> titleid AND l.lettertype <=> lettertype;
END //

-- The employees (of the comma-separated empids) who already have a generated letter of this kind.
CREATE PROCEDURE pr_checkduplicateletterexistdata(doccatgid INT, deptid INT, subid INT, titleid INT, lettertype INT, empids VARCHAR(4000))
BEGIN
  SELECT d.empid, e.empname, h.id AS letterid FROM db_masters.generatedletter h JOIN db_masters.generatedletterdtl d ON d.letterid = h.id
         LEFT JOIN db_masters.employee e ON e.id = d.empid
   WHERE h.documenttype <=> doccatgid AND h.deptid <=> deptid AND h.subjectid <=> subid AND h.titleid <=> titleid AND h.lettertype <=> lettertype
     AND FIND_IN_SET(d.empid, REPLACE(IFNULL(empids, ''), ' ', '')) > 0;
END //

DELIMITER ;
