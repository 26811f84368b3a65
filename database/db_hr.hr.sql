-- HR: employee documents, recruitment (resumes), employee advances, HR reports.
CREATE TABLE emp_uploadinfo (id INT AUTO_INCREMENT PRIMARY KEY, empid BIGINT, filename VARCHAR(300), imageinfo VARCHAR(1000), coid INT, boid INT, fyid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE resume (
  id INT AUTO_INCREMENT PRIMARY KEY, sourceid INT, name VARCHAR(200), gender VARCHAR(200), dob DATE, age INT, statusid INT,
  phone VARCHAR(200), email VARCHAR(200), totexpyy INT, totexpmm INT, currentsalary DECIMAL(18,2), ctc DECIMAL(18,2),
  expectedsalary DECIMAL(18,2), fathername VARCHAR(200), mothername VARCHAR(200), husbandname VARCHAR(200), hometown VARCHAR(200),
  currentorg VARCHAR(200), currentdept VARCHAR(200), currentdesignation VARCHAR(200), currentlocation VARCHAR(200),
  `references` VARCHAR(200), remarks VARCHAR(200), documents VARCHAR(200), isactive TINYINT(1), coid INT, boid INT, colorcode VARCHAR(200),
  lastindustrysegment VARCHAR(200), otherContactno VARCHAR(200), commaddress VARCHAR(200), co_deptid INT, resumeno VARCHAR(200),
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE resume_experience (
  id INT AUTO_INCREMENT PRIMARY KEY, resumeid INT, organization VARCHAR(200), totexpyy INT, totexpmm INT, relevantexpyy INT,
  relevantexpmm INT, positionheld VARCHAR(200), reportingto VARCHAR(200), remarks VARCHAR(200), expfrom DATE, expto DATE, deptid INT,
  lastindustrysegment VARCHAR(200));
CREATE TABLE resume_qualification (
  id INT AUTO_INCREMENT PRIMARY KEY, resumeid INT, qualificationid INT, institute VARCHAR(200), passingyear INT, grades VARCHAR(200),
  remarks VARCHAR(200));
CREATE TABLE resume_skills (id INT AUTO_INCREMENT PRIMARY KEY, resumeid INT, skillid INT);
CREATE TABLE resume_category (id INT AUTO_INCREMENT PRIMARY KEY, resumeid INT, categoryid INT);
CREATE TABLE resume_uploadinfo (id INT AUTO_INCREMENT PRIMARY KEY, resumeid BIGINT, filename VARCHAR(300), imageinfo VARCHAR(1000), coid INT, boid INT,
  fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE resume_statuslog (id INT AUTO_INCREMENT PRIMARY KEY, resumeid BIGINT, statusid INT, remarks VARCHAR(500), dueon DATE, coid INT, boid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- the stages of a resume that UpdateResumeStatus moves it through
CREATE TABLE resumestatus (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, colorcode VARCHAR(20));
INSERT INTO resumestatus (id, name, colorcode) VALUES (1, 'New', '#2196f3'), (2, 'Shortlisted', '#ff9800'), (3, 'Interview', '#9c27b0'),
  (4, 'Selected', '#4caf50'), (5, 'Rejected', '#f44336');
CREATE TABLE advancerequirement (id INT AUTO_INCREMENT PRIMARY KEY, empid INT, empno VARCHAR(200), advanceamt DECIMAL(18,2), advancetypeid INT,
  reason VARCHAR(500), installmentamt DECIMAL(18,2), passedamt DECIMAL(18,2), approvedbyauthority VARCHAR(200), approvedbyhr VARCHAR(200),
  status VARCHAR(20) NOT NULL DEFAULT 'Pending', coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  approvedby INT, approvedon DATETIME);

DELIMITER //

-- Records a file uploaded for an employee (imageinfo is its path); the same file name again for the employee replaces the record.
CREATE PROCEDURE pr_saveemp_uploadinfo(statementtype VARCHAR(20), userid INT, filename VARCHAR(300), imageinfo VARCHAR(1000), coid INT, boid INT,
                                       fyid INT, empid BIGINT)
BEGIN
  DELETE u FROM emp_uploadinfo u WHERE u.empid = empid AND u.filename = filename;
  INSERT INTO emp_uploadinfo (empid, filename, imageinfo, coid, boid, fyid, createdby) VALUES (empid, filename, imageinfo, coid, boid, fyid, userid);
  SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
END //

-- The look-ups of the HR screens: resume statuses, the active employees.
CREATE PROCEDURE pr_commonapihr(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT s.id, s.name, s.colorcode FROM resumestatus s ORDER BY s.id;
  SELECT e.id, e.empno, e.empname FROM db_masters.employee e WHERE (IFNULL(coid, 0) = 0 OR e.coid = coid) AND e.isactive = 1 ORDER BY e.empname;
END //

-- A page of the resumes (name, number, phone or e-mail LIKE search; status, department, received between fromdate and todate), then the total.
CREATE PROCEDURE pr_getresumelist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                  resumestatus VARCHAR(20), deptid VARCHAR(20), fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS r.id, r.resumeno, r.name, r.gender, r.phone, r.email, r.totexpyy, r.totexpmm, r.currentorg, r.currentdesignation,
         r.expectedsalary, r.co_deptid, r.statusid, s.name AS status, s.colorcode, r.createdon
    FROM resume r LEFT JOIN resumestatus s ON s.id = r.statusid
   WHERE (IFNULL(coid, 0) = 0 OR r.coid = coid)
     AND (IFNULL(search, '') = '' OR r.name LIKE CONCAT('%', search, '%') OR r.resumeno LIKE CONCAT('%', search, '%')
          OR r.phone LIKE CONCAT('%', search, '%') OR r.email LIKE CONCAT('%', search, '%'))
     AND (IFNULL(resumestatus, '') = '' OR r.statusid = resumestatus) AND (IFNULL(deptid, '') = '' OR r.co_deptid = deptid)
     AND (db_general.fn_todate(fromdate) IS NULL OR DATE(r.createdon) >= db_general.fn_todate(fromdate))
     AND (db_general.fn_todate(todate) IS NULL OR DATE(r.createdon) <= db_general.fn_todate(todate))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', r.name, IF(sort = 'resumeno', r.resumeno, LPAD(r.id, 10, '0'))), NULL) DESC,
            IF(sort = 'name', r.name, IF(sort = 'resumeno', r.resumeno, LPAD(r.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- statementtype Insert adds the resume (the one row of hdrresume) with its skills and categories; Update changes the resume that the row's id
-- names and replaces them. No name, or a phone or e-mail that another resume has, answers id 0. A resume without a number gets the next one.
CREATE PROCEDURE pr_savehdrresume(statementtype VARCHAR(20), hdrresume LONGTEXT, resumeskills LONGTEXT, resumecategory LONGTEXT, userid INT,
                                  coid INT, boid INT, fyid INT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_resume AS
    SELECT 
           NULLIF(j.id, '') AS id, NULLIF(j.sourceid, '') AS sourceid, j.name, j.gender, db_general.fn_todate(j.dob) AS dob,
           NULLIF(j.age, '') AS age, NULLIF(j.statusid, '') AS statusid, j.phone, j.email, NULLIF(j.totexpyy, '') AS totexpyy,
           NULLIF(j.totexpmm, '') AS totexpmm, NULLIF(j.currentsalary, '') AS currentsalary, NULLIF(j.ctc, '') AS ctc,
           NULLIF(j.expectedsalary, '') AS expectedsalary, j.fathername, j.mothername, j.husbandname, j.hometown, j.currentorg,
           j.currentdept, j.currentdesignation, j.currentlocation, j.`references`, j.remarks, j.documents,
           IFNULL(j.isactive, '1') IN ('1', 'true') AS isactive, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, j.colorcode,
           j.lastindustrysegment, j.otherContactno, j.commaddress, NULLIF(j.co_deptid, '') AS co_deptid, j.resumeno
      FROM JSON_TABLE(IFNULL(hdrresume, '[]'), '$[*]' COLUMNS(
         id VARCHAR(200) PATH '$.id', sourceid VARCHAR(200) PATH '$.sourceid', name VARCHAR(200) PATH '$.name',
         gender VARCHAR(200) PATH '$.gender', dob VARCHAR(200) PATH '$.dob', age VARCHAR(200) PATH '$.age',
         statusid VARCHAR(200) PATH '$.statusid', phone VARCHAR(200) PATH '$.phone', email VARCHAR(200) PATH '$.email',
         totexpyy VARCHAR(200) PATH '$.totexpyy', totexpmm VARCHAR(200) PATH '$.totexpmm',
         currentsalary VARCHAR(200) PATH '$.currentsalary', ctc VARCHAR(200) PATH '$.ctc',
         expectedsalary VARCHAR(200) PATH '$.expectedsalary', fathername VARCHAR(200) PATH '$.fathername',
         mothername VARCHAR(200) PATH '$.mothername', husbandname VARCHAR(200) PATH '$.husbandname',
         hometown VARCHAR(200) PATH '$.hometown', currentorg VARCHAR(200) PATH '$.currentorg',
         currentdept VARCHAR(200) PATH '$.currentdept', currentdesignation VARCHAR(200) PATH '$.currentdesignation',
         currentlocation VARCHAR(200) PATH '$.currentlocation', `references` VARCHAR(200) PATH '$.references',
         remarks VARCHAR(200) PATH '$.remarks', documents VARCHAR(200) PATH '$.documents', isactive VARCHAR(200) PATH '$.isactive',
         coid VARCHAR(200) PATH '$.coid', boid VARCHAR(200) PATH '$.boid', colorcode VARCHAR(200) PATH '$.colorcode',
         lastindustrysegment VARCHAR(200) PATH '$.lastindustrysegment', otherContactno VARCHAR(200) PATH '$.otherContactno',
         commaddress VARCHAR(200) PATH '$.commaddress', co_deptid VARCHAR(200) PATH '$.co_deptid', resumeno VARCHAR(200) PATH '$.resumeno')) j;
  SELECT t.id INTO v_id FROM tmp_resume t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_resume t WHERE IFNULL(t.name, '') <> '') <> 1 THEN
    SELECT 0 AS id, 'One resume with a name is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM resume r WHERE r.id = v_id) THEN
    SELECT 0 AS id, 'Resume not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM resume r JOIN tmp_resume t ON (r.phone = t.phone OR r.email = t.email)
                  WHERE (statementtype = 'Insert' OR r.id <> v_id) AND r.coid <=> IFNULL(t.coid, coid)) THEN
    SELECT 0 AS id, 'A resume with this mobile number or e-mail already exists' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO resume (name, createdby) SELECT t.name, userid FROM tmp_resume t;
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE resume r JOIN tmp_resume t SET 
           r.sourceid = t.sourceid, r.name = t.name, r.gender = t.gender, r.dob = t.dob, r.age = t.age, r.statusid = t.statusid,
           r.phone = t.phone, r.email = t.email, r.totexpyy = t.totexpyy, r.totexpmm = t.totexpmm, r.currentsalary = t.currentsalary,
           r.ctc = t.ctc, r.expectedsalary = t.expectedsalary, r.fathername = t.fathername, r.mothername = t.mothername,
           r.husbandname = t.husbandname, r.hometown = t.hometown, r.currentorg = t.currentorg, r.currentdept = t.currentdept,
           r.currentdesignation = t.currentdesignation, r.currentlocation = t.currentlocation, r.`references` = t.`references`,
           r.remarks = t.remarks, r.documents = t.documents, r.isactive = t.isactive, r.coid = t.coid, r.boid = t.boid,
           r.colorcode = t.colorcode, r.lastindustrysegment = t.lastindustrysegment, r.otherContactno = t.otherContactno,
           r.commaddress = t.commaddress, r.co_deptid = t.co_deptid, r.resumeno = t.resumeno WHERE r.id = v_id;
    UPDATE resume r SET r.coid = IFNULL(r.coid, coid), r.boid = IFNULL(r.boid, boid), r.statusid = IFNULL(r.statusid, 1),
                        r.isactive = IFNULL(r.isactive, 1), r.resumeno = IF(IFNULL(r.resumeno, '') = '', CONCAT('R', LPAD(r.id, 5, '0')), r.resumeno)
     WHERE r.id = v_id;
    DELETE s FROM resume_skills s WHERE s.resumeid = v_id;
    DELETE c FROM resume_category c WHERE c.resumeid = v_id;
    INSERT INTO resume_skills (resumeid, skillid)
      SELECT v_id, NULLIF(j.skillid, '') FROM JSON_TABLE(IFNULL(resumeskills, '[]'), '$[*]' COLUMNS(skillid VARCHAR(20) PATH '$.skillid')) j;
    INSERT INTO resume_category (resumeid, categoryid)
      SELECT v_id, NULLIF(j.categoryid, '') FROM JSON_TABLE(IFNULL(resumecategory, '[]'), '$[*]' COLUMNS(categoryid VARCHAR(20) PATH '$.categoryid')) j;
    SELECT r.id, r.resumeno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message FROM resume r WHERE r.id = v_id;
  END IF;
  DROP TEMPORARY TABLE tmp_resume;
END //

-- Replaces the experience rows of the resumes named in the rows.
CREATE PROCEDURE pr_saveresumeexperience(resumeexperience LONGTEXT, userid INT)
BEGIN
  DELETE x FROM resume_experience x
   WHERE x.resumeid IN (SELECT j.resumeid FROM JSON_TABLE(IFNULL(resumeexperience, '[]'), '$[*]' COLUMNS(resumeid INT PATH '$.resumeid')) j);
  INSERT INTO resume_experience (
        resumeid, organization, totexpyy, totexpmm, relevantexpyy, relevantexpmm, positionheld, reportingto, remarks, expfrom, expto, deptid,
        lastindustrysegment)
    SELECT 
        NULLIF(j.resumeid, ''), j.organization, NULLIF(j.totexpyy, ''), NULLIF(j.totexpmm, ''), NULLIF(j.relevantexpyy, ''),
        NULLIF(j.relevantexpmm, ''), j.positionheld, j.reportingto, j.remarks, db_general.fn_todate(j.expfrom),
        db_general.fn_todate(j.expto), NULLIF(j.deptid, ''), j.lastindustrysegment
      FROM JSON_TABLE(IFNULL(resumeexperience, '[]'), '$[*]' COLUMNS(
           id VARCHAR(200) PATH '$.id', resumeid VARCHAR(200) PATH '$.resumeid', organization VARCHAR(200) PATH '$.organization',
           totexpyy VARCHAR(200) PATH '$.totexpyy', totexpmm VARCHAR(200) PATH '$.totexpmm',
           relevantexpyy VARCHAR(200) PATH '$.relevantexpyy', relevantexpmm VARCHAR(200) PATH '$.relevantexpmm',
           positionheld VARCHAR(200) PATH '$.positionheld', reportingto VARCHAR(200) PATH '$.reportingto',
           remarks VARCHAR(200) PATH '$.remarks', expfrom VARCHAR(200) PATH '$.expfrom', expto VARCHAR(200) PATH '$.expto',
           deptid VARCHAR(200) PATH '$.deptid', lastindustrysegment VARCHAR(200) PATH '$.lastindustrysegment')) j;
  SELECT ROW_COUNT() AS id, 'Saved successfully' AS message;
END //

-- Replaces the qualification rows of the resumes named in the rows.
CREATE PROCEDURE pr_saveresumequalification(resumequalification LONGTEXT, userid INT)
BEGIN
  DELETE q FROM resume_qualification q
   WHERE q.resumeid IN (SELECT j.resumeid FROM JSON_TABLE(IFNULL(resumequalification, '[]'), '$[*]' COLUMNS(resumeid INT PATH '$.resumeid')) j);
  INSERT INTO resume_qualification (
        resumeid, qualificationid, institute, passingyear, grades, remarks)
    SELECT 
        NULLIF(j.resumeid, ''), NULLIF(j.qualificationid, ''), j.institute, NULLIF(j.passingyear, ''), j.grades, j.remarks
      FROM JSON_TABLE(IFNULL(resumequalification, '[]'), '$[*]' COLUMNS(
           id VARCHAR(200) PATH '$.id', resumeid VARCHAR(200) PATH '$.resumeid', qualificationid VARCHAR(200) PATH '$.qualificationid',
           institute VARCHAR(200) PATH '$.institute', passingyear VARCHAR(200) PATH '$.passingyear', grades VARCHAR(200) PATH '$.grades',
           remarks VARCHAR(200) PATH '$.remarks')) j;
  SELECT ROW_COUNT() AS id, 'Saved successfully' AS message;
END //

-- The resume, then its skills, categories, experience, qualifications, uploaded files and status history.
CREATE PROCEDURE pr_getresumedetails(coid INT, boid INT, fyid INT, resumeid INT)
BEGIN
  SELECT r.*, s.name AS status FROM resume r LEFT JOIN resumestatus s ON s.id = r.statusid WHERE r.id = resumeid;
  SELECT s.id, s.resumeid, s.skillid FROM resume_skills s WHERE s.resumeid = resumeid ORDER BY s.id;
  SELECT c.id, c.resumeid, c.categoryid FROM resume_category c WHERE c.resumeid = resumeid ORDER BY c.id;
  SELECT x.* FROM resume_experience x WHERE x.resumeid = resumeid ORDER BY x.id;
  SELECT q.* FROM resume_qualification q WHERE q.resumeid = resumeid ORDER BY q.id;
  SELECT u.id, u.resumeid, u.filename, u.imageinfo, u.createdon FROM resume_uploadinfo u WHERE u.resumeid = resumeid ORDER BY u.id;
  SELECT l.id, l.resumeid, l.statusid, s.name AS status, l.remarks, l.dueon, l.createdby, l.createdon
    FROM resume_statuslog l LEFT JOIN resumestatus s ON s.id = l.statusid WHERE l.resumeid = resumeid ORDER BY l.id;
END //

-- The other resumes that have this mobile number or e-mail (none: no duplicate).
CREATE PROCEDURE pr_getduplicatemobileno(coid INT, boid INT, fyid INT, mobileno VARCHAR(50), email VARCHAR(200), resumeid INT)
BEGIN
  SELECT r.id, r.resumeno, r.name, r.phone, r.email FROM resume r
   WHERE r.id <> IFNULL(resumeid, 0) AND (IFNULL(coid, 0) = 0 OR r.coid = coid)
     AND ((IFNULL(mobileno, '') <> '' AND r.phone = mobileno) OR (IFNULL(email, '') <> '' AND r.email = email));
END //

-- The resume stages with how many resumes stand at each.
CREATE PROCEDURE pr_getresumestatus(coid INT, boid INT, fyid INT)
BEGIN
  SELECT s.id, s.name, s.colorcode, COUNT(r.id) AS resumes
    FROM resumestatus s LEFT JOIN resume r ON r.statusid = s.id AND (IFNULL(coid, 0) = 0 OR r.coid = coid)
   GROUP BY s.id, s.name, s.colorcode ORDER BY s.id;
END //

-- Moves the resume to statusId and records the step with its remarks and due date.
CREATE PROCEDURE pr_updateresumestatus(statementtype VARCHAR(20), coid INT, boid INT, userid INT, resumeid BIGINT, statusId INT, remarks VARCHAR(500),
                                       dueon DATE)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM resume r WHERE r.id = resumeid) OR NOT EXISTS (SELECT 1 FROM resumestatus s WHERE s.id = statusId) THEN
    SELECT 0 AS id, 'Resume or status not found' AS message;
  ELSE
    UPDATE resume r SET r.statusid = statusId WHERE r.id = resumeid;
    INSERT INTO resume_statuslog (resumeid, statusid, remarks, dueon, coid, boid, createdby) VALUES (resumeid, statusId, remarks, dueon, coid, boid, userid);
    SELECT resumeid AS id, 'Status updated' AS message;
  END IF;
END //

-- Records a file uploaded for a resume; the same file name again for the resume replaces the record.
CREATE PROCEDURE pr_saveresumeuploadinfo(statementtype VARCHAR(20), userid INT, filename VARCHAR(300), resumeimageinfo VARCHAR(1000), coid INT, boid INT,
                                         fyid INT, resumeid BIGINT)
BEGIN
  DELETE u FROM resume_uploadinfo u WHERE u.resumeid = resumeid AND u.filename = filename;
  INSERT INTO resume_uploadinfo (resumeid, filename, imageinfo, coid, boid, fyid, createdby)
    VALUES (resumeid, filename, resumeimageinfo, coid, boid, fyid, userid);
  SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
END //

-- The resumes whose name, phone or e-mail is the search (is this candidate already on file?).
CREATE PROCEDURE pr_getresumedata(coid INT, boid INT, userid INT, search VARCHAR(200))
BEGIN
  SELECT r.id, r.resumeno, r.name, r.phone, r.email, r.statusid, s.name AS status, r.createdon
    FROM resume r LEFT JOIN resumestatus s ON s.id = r.statusid
   WHERE (IFNULL(coid, 0) = 0 OR r.coid = coid) AND (r.name = search OR r.phone = search OR r.email = search);
END //

-- The number the next resume gets.
CREATE PROCEDURE pr_getmaxresumeno(coid INT, boid INT, userid INT, deptid INT)
BEGIN
  SELECT CONCAT('R', LPAD(IFNULL(MAX(r.id), 0) + 1, 5, '0')) AS resumeno FROM resume r;
END //

-- statementtype Insert records each advance request of the rows for the employee of empno (or the row's EMPID).
CREATE PROCEDURE save_advancerequirement(coid INT, boid INT, fyid INT, empno VARCHAR(200), data LONGTEXT, statementtype VARCHAR(20), userid INT)
BEGIN
  DECLARE v_empid INT;
  SELECT e.id INTO v_empid FROM db_masters.employee e WHERE e.empno = empno LIMIT 1;
  IF v_empid IS NULL THEN
    SELECT j.empid INTO v_empid FROM JSON_TABLE(IFNULL(data, '[]'), '$[*]' COLUMNS(empid INT PATH '$.EMPID')) j
     WHERE EXISTS (SELECT 1 FROM db_masters.employee e WHERE e.id = j.empid) LIMIT 1;
  END IF;
  IF v_empid IS NULL THEN
    SELECT 0 AS id, 'Employee not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM JSON_TABLE(IFNULL(data, '[]'), '$[*]' COLUMNS(amt DECIMAL(18,2) PATH '$.ADVANCEAMT')) j WHERE IFNULL(j.amt, 0) <= 0)
         OR JSON_LENGTH(IFNULL(data, '[]')) = 0 THEN
    SELECT 0 AS id, 'An advance amount is required' AS message;
  ELSE
    INSERT INTO advancerequirement (empid, empno, advanceamt, advancetypeid, reason, installmentamt, coid, boid, fyid, createdby)
      SELECT v_empid, e.empno, j.advanceamt, j.advancetypeid, j.reason, j.installmentamt, coid, boid, fyid, userid
        FROM JSON_TABLE(data, '$[*]' COLUMNS(advanceamt DECIMAL(18,2) PATH '$.ADVANCEAMT', advancetypeid INT PATH '$.ADVANCETYPEID',
               reason VARCHAR(500) PATH '$.REASON', installmentamt DECIMAL(18,2) PATH '$.INSTALLMENTAMT')) j
        JOIN db_masters.employee e ON e.id = v_empid;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
END //

-- The advance requests of the employee of empno, newest first.
CREATE PROCEDURE pr_getEmployeeAdvance(coid INT, boid INT, empno VARCHAR(200), accesstoken VARCHAR(500))
BEGIN
  SELECT a.id, a.empid, a.empno, e.empname, a.advanceamt, a.advancetypeid, a.reason, a.installmentamt, a.passedamt, a.approvedbyauthority,
         a.approvedbyhr, a.status, a.createdon, a.approvedon
    FROM advancerequirement a JOIN db_masters.employee e ON e.id = a.empid
   WHERE a.empno = empno AND (IFNULL(coid, 0) = 0 OR a.coid = coid)
   ORDER BY a.id DESC;
END //

-- The requests waiting for approval (type 'H': those the authority passed, waiting for HR), of advance type advtype when given.
CREATE PROCEDURE pr_getEmployeeAdvanceList(coid INT, boid INT, accesstoken VARCHAR(500), type CHAR(1), advtype INT)
BEGIN
  SELECT a.id, a.empid, a.empno, e.empname, a.advanceamt, a.advancetypeid, a.reason, a.installmentamt, a.passedamt, a.approvedbyauthority,
         a.status, a.createdon
    FROM advancerequirement a JOIN db_masters.employee e ON e.id = a.empid
   WHERE a.status <> 'Approved' AND (IFNULL(coid, 0) = 0 OR a.coid = coid) AND (IFNULL(advtype, 0) = 0 OR a.advancetypeid = advtype)
     AND (IFNULL(type, '') <> 'H' OR IFNULL(a.approvedbyauthority, '') <> '')
   ORDER BY a.id;
END //

-- Passes each request of the rows: the passed and instalment amounts and who approved; approved by HR, it leaves the approval list.
CREATE PROCEDURE Approve_advancerequirement(coid INT, boid INT, data LONGTEXT, userid INT)
BEGIN
  DECLARE v_at DATETIME DEFAULT NOW();
  UPDATE advancerequirement a
    JOIN JSON_TABLE(IFNULL(data, '[]'), '$[*]' COLUMNS(id INT PATH '$.ID', passedamt DECIMAL(18,2) PATH '$.PASSEDAMT',
           installmentamt DECIMAL(18,2) PATH '$.INSTALLMENTAMT', byauthority VARCHAR(200) PATH '$.APPROVEDBYAUTHORITY',
           byhr VARCHAR(200) PATH '$.APPROVEDBYHR')) j ON j.id = a.id
     SET a.passedamt = IFNULL(j.passedamt, a.passedamt), a.installmentamt = IFNULL(j.installmentamt, a.installmentamt),
         a.approvedbyauthority = IFNULL(NULLIF(j.byauthority, ''), a.approvedbyauthority), a.approvedbyhr = IFNULL(NULLIF(j.byhr, ''), a.approvedbyhr),
         a.status = IF(IFNULL(NULLIF(j.byhr, ''), a.approvedbyhr) IS NOT NULL, 'Approved', 'Passed'), a.approvedby = userid, a.approvedon = v_at
   WHERE a.status <> 'Approved';
  IF ROW_COUNT() = 0 THEN
    SELECT 0 AS id, 'No pending request to approve' AS message;
  ELSE
    -- the user who raised each request is told
    INSERT INTO db_general.notifications (coid, boid, refid, fromuserid, touserid, subject, message)
      SELECT a.coid, a.boid, a.id, userid, a.createdby, CONCAT('Advance request ', a.status), CONCAT('Advance of ', e.empname, ' (', a.empno, '): ',
             a.status, ', passed ', IFNULL(a.passedamt, 0), ', instalment ', IFNULL(a.installmentamt, 0))
        FROM advancerequirement a JOIN db_masters.employee e ON e.id = a.empid
        JOIN JSON_TABLE(IFNULL(data, '[]'), '$[*]' COLUMNS(id INT PATH '$.ID')) j ON j.id = a.id
       WHERE a.approvedon = v_at AND a.approvedby = userid;
    SELECT 1 AS id, 'Approved successfully' AS message;
  END IF;
END //

-- The PF ECR of month/year from the salaries payroll worked out for that month (pysalary, of gradeid when given) of the employees under PF:
-- gross = the month's earnings, EPF wages = the earned amounts of the PF heads (the pfbase of pr_pytotals), EPS and EDLI wages up to 15000,
-- the month's PF, the pension share at 8.33% and the difference, NCP days = days of the month less days paid; a page of them
-- (name, number or UAN LIKE search), then the total count. An employee with no salary of the month is not in it.
CREATE PROCEDURE pr_pf_ecr(coid INT, boid INT, userid INT, month INT, year INT, gradeid INT, PageNumber INT, PageSize INT, sort VARCHAR(50),
                           sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS x.empid, x.empno, x.uan, x.membername, x.gross_wages, x.epf_wages, LEAST(x.epf_wages, 15000) AS eps_wages,
         LEAST(x.epf_wages, 15000) AS edli_wages, x.pf AS epf_contri_remitted, ROUND(LEAST(x.epf_wages, 15000) * 8.33 / 100) AS eps_contri_remitted,
         x.pf - ROUND(LEAST(x.epf_wages, 15000) * 8.33 / 100) AS epf_eps_diff_remitted, x.ncp_days, 0 AS refund_of_advances
    FROM (SELECT e.id AS empid, e.empno, e.uan, e.empname AS membername, s.earnings AS gross_wages, IFNULL(s.pf, 0) AS pf,
                 IFNULL(s.monthday - s.workday, 0) AS ncp_days,
                 (SELECT IFNULL(SUM(d.calculatedamt), 0) FROM pysalarydtl d JOIN pymsthead h ON h.id = d.headid
                   WHERE d.pyid = s.id AND d.catgid = 1 AND d.isother = 0 AND h.pf = 1) AS epf_wages
            FROM pysalary s JOIN db_masters.employee e ON e.id = s.empid
           WHERE e.pfflag = 1 AND s.salarytype = 'S' AND s.year = year AND s.month = month AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
             AND (IFNULL(gradeid, 0) = 0 OR s.gradeid = gradeid)
             AND (IFNULL(search, '') = '' OR e.empname LIKE CONCAT('%', search, '%') OR e.empno LIKE CONCAT('%', search, '%')
                  OR e.uan LIKE CONCAT('%', search, '%'))) x
   ORDER BY IF(sortorder = 'desc', IF(sort = 'membername', x.membername, x.empno), NULL) DESC, IF(sort = 'membername', x.membername, x.empno)
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The HR reports of month/year over the employees on the rolls that month and their salary heads: reportid 1 the salary register
-- (gross per employee), 2 the bank statement (those with a bank account, of bankid when given), 3 those who joined that month, 4 those who
-- left, any other the salary heads of each employee; filtered by empid (one or a comma list), emptype, department, grade, search.
CREATE PROCEDURE pr_gethrreportdata(coid INT, boid INT, fyid INT, userid INT, month VARCHAR(10), year INT, gradeid INT, reportid INT, empid VARCHAR(500),
                                    emptype CHAR(5), bankid VARCHAR(20), search VARCHAR(200), deptid VARCHAR(20))
BEGIN
  DECLARE v_from DATE DEFAULT MAKEDATE(IFNULL(year, YEAR(CURDATE())), 1) + INTERVAL (IFNULL(NULLIF(month, ''), MONTH(CURDATE())) - 1) MONTH;
  DECLARE v_grade INT DEFAULT gradeid;
  CREATE TEMPORARY TABLE tmp_rep AS
    SELECT e.id AS empid, e.empno, e.empname, e.deptid, e.designationid, e.emptype, e.doj, e.dol, e.reasonofdol, e.bankid, e.bankacno, e.bankifsc,
           e.bankbranch, e.pfno, e.uan, e.esino, MAX(s.gradeid) AS gradeid, IFNULL(SUM(s.amount), 0) AS grosspay
      FROM db_masters.employee e LEFT JOIN db_masters.emp_salary s ON s.empid = e.id AND IFNULL(s.isactive, 1) = 1
     WHERE (IFNULL(coid, 0) = 0 OR e.coid = coid) AND (e.doj IS NULL OR e.doj <= LAST_DAY(v_from))
       AND (e.dol IS NULL OR e.dol >= v_from OR reportid = 4)
       AND (IFNULL(empid, '') = '' OR FIND_IN_SET(e.id, empid)) AND (IFNULL(emptype, '') = '' OR e.emptype = emptype)
       AND (IFNULL(deptid, '') = '' OR e.deptid = deptid)
       AND (IFNULL(search, '') = '' OR e.empname LIKE CONCAT('%', search, '%') OR e.empno LIKE CONCAT('%', search, '%'))
     GROUP BY e.id
    HAVING IFNULL(v_grade, 0) = 0 OR MAX(s.gradeid) = v_grade;
  IF reportid = 1 THEN
    SELECT t.empid, t.empno, t.empname, t.deptid, t.designationid, t.gradeid, t.doj, t.grosspay FROM tmp_rep t ORDER BY t.empno;
    SELECT COUNT(*) AS employees, SUM(t.grosspay) AS grosspay FROM tmp_rep t;
  ELSEIF reportid = 2 THEN
    SELECT t.empid, t.empno, t.empname, t.bankid, t.bankacno, t.bankifsc, t.bankbranch, t.grosspay FROM tmp_rep t
     WHERE IFNULL(t.bankacno, '') <> '' AND (IFNULL(bankid, '') = '' OR t.bankid = bankid) ORDER BY t.empno;
  ELSEIF reportid = 3 THEN
    SELECT t.empid, t.empno, t.empname, t.deptid, t.designationid, t.doj, t.grosspay FROM tmp_rep t
     WHERE t.doj BETWEEN v_from AND LAST_DAY(v_from) ORDER BY t.doj;
  ELSEIF reportid = 4 THEN
    SELECT t.empid, t.empno, t.empname, t.deptid, t.designationid, t.doj, t.dol, t.reasonofdol FROM tmp_rep t
     WHERE t.dol BETWEEN v_from AND LAST_DAY(v_from) ORDER BY t.dol;
  ELSE
    SELECT t.empid, t.empno, t.empname, s.catgid, s.headid, s.gradeid, s.amount, s.grosspay, s.grosspercentage
      FROM tmp_rep t JOIN db_masters.emp_salary s ON s.empid = t.empid AND IFNULL(s.isactive, 1) = 1 ORDER BY t.empno, s.headid;
  END IF;
  DROP TEMPORARY TABLE tmp_rep;
END //

DELIMITER ;
