-- db_hr, letters: the letter bank's template filled in for each employee named.

DELIMITER //

-- The template (Table), then for each employee of the comma-separated empid the template with {empname}, {empno} and {doj} filled in.
CREATE PROCEDURE pr_getlettertemplate_data(coid INT, boid INT, fyid INT, userid VARCHAR(20), doccatid VARCHAR(20), deptid VARCHAR(20),
                                           subject VARCHAR(20), title VARCHAR(20), empid VARCHAR(4000), lettertype INT)
BEGIN
  DECLARE v_text LONGTEXT;
  DECLARE v_id INT;
  SELECT l.id, l.documenttext INTO v_id, v_text FROM db_general.letterbank l
   WHERE l.documenttype <=> NULLIF(doccatid, '') AND l.deptid <=> NULLIF(deptid, '') AND l.subjectid <=> NULLIF(subject, '')
     AND l.titleid <=> NULLIF(title, '') AND (lettertype IS NULL OR l.lettertype = lettertype)
   ORDER BY l.id LIMIT 1;
  SELECT v_id AS id, v_text AS documenttext;
  SELECT e.id AS empid, e.empno, e.empname,
         REPLACE(REPLACE(REPLACE(v_text, '{empname}', IFNULL(e.empname, '')), '{empno}', IFNULL(e.empno, '')),
                 '{doj}', IFNULL(DATE_FORMAT(e.doj, '%d/%m/%Y'), '')) AS documenttext
    FROM db_masters.employee e
   WHERE v_id IS NOT NULL AND FIND_IN_SET(e.id, REPLACE(IFNULL(empid, ''), ' ', '')) > 0
   ORDER BY e.id;
END //

DELIMITER ;
