-- Training: the training calendar with its allocated employees, the training requests with the employees they recommend,
-- feedback and attendance.
CREATE TABLE training (
  id INT AUTO_INCREMENT PRIMARY KEY, courserefno VARCHAR(200), courseid INT, coursedescription VARCHAR(200), coursedatefrom DATE,
  coursedateto DATE, coursedays DECIMAL(18,2), coursestarttime VARCHAR(200), courseendtime VARCHAR(200), coursehours DECIMAL(18,2),
  venuetype VARCHAR(200), venueid INT, coursestatusid INT, coursefacilities VARCHAR(200), facultytype VARCHAR(200), facultyid INT,
  coursemajorareaid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, coid INT, boid INT,
  trainingcost DECIMAL(18,2), trainingbtchsize INT, fyid INT);
CREATE TABLE trainingrequest (
  id INT AUTO_INCREMENT PRIMARY KEY, reqdate DATE, deptid INT, userid INT, trainingtype VARCHAR(200), courseid INT,
  coursedescription VARCHAR(200), coursedays DECIMAL(18,2), coursehours DECIMAL(18,2), coursedatefrom DATE, coursedateto DATE,
  facultytype VARCHAR(200), facultyid INT, newfacultyname VARCHAR(200), venuetype VARCHAR(200), venueid INT, newvenuename VARCHAR(200),
  remarks VARCHAR(200), totalemployees INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, coid INT, boid INT,
  trgid INT, fyid INT);
CREATE TABLE trainingreqemp (id INT AUTO_INCREMENT PRIMARY KEY, reqid INT, deptid INT, gradeid INT, empid INT);
CREATE TABLE trainingallocation (id INT AUTO_INCREMENT PRIMARY KEY, trgid INT, reqid INT, deptid INT, gradeid INT, empid INT);
CREATE TABLE trainingfeedback (
  id INT AUTO_INCREMENT PRIMARY KEY, trgid INT, isattendedbefore TINYINT(1), reasons VARCHAR(200), isrecommend TINYINT(1),
  remarks VARCHAR(200), overallsatifaction INT, trainingtype VARCHAR(200), createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT,
  modifiedon DATETIME, coid INT, boid INT, fyid INT);
CREATE TABLE trainingfeedbackdtl (
  id INT AUTO_INCREMENT PRIMARY KEY, fbid INT, trg_kra_catgid INT, trg_kra_id INT, feedbacktype VARCHAR(200));
CREATE TABLE trainingattendance (
  id INT AUTO_INCREMENT PRIMARY KEY, trgid INT, remarks VARCHAR(200), createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT,
  modifiedon DATETIME, coid INT, boid INT, fyid INT);
CREATE TABLE trainingattendancedtl (
  id INT AUTO_INCREMENT PRIMARY KEY, attid INT, empid INT, isattended TINYINT(1), attendeddate DATE);

DELIMITER //

-- The look-ups of the calendar: the active employees, the requests not yet in the calendar, the trainings of the year.
CREATE PROCEDURE pr_commonapitraining(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT e.id, e.empno, e.empname, e.deptid, e.designationid FROM db_masters.employee e
   WHERE (IFNULL(coid, 0) = 0 OR e.coid = coid) AND e.isactive = 1 ORDER BY e.empname;
  SELECT r.id, r.reqdate, r.deptid, r.courseid, r.coursedescription, r.totalemployees FROM trainingrequest r
   WHERE r.trgid IS NULL AND (IFNULL(coid, 0) = 0 OR r.coid = coid) ORDER BY r.id;
  SELECT c.id, c.courserefno, c.coursedescription, c.coursedatefrom, c.coursedateto FROM training c
   WHERE (IFNULL(coid, 0) = 0 OR c.coid = coid) ORDER BY c.coursedatefrom;
END //

-- The look-ups of the request screen: the active employees with their department and grade, the trainings of the calendar.
CREATE PROCEDURE pr_commonapitrainingrequests(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT e.id, e.empno, e.empname, e.deptid,
         (SELECT MAX(s.gradeid) FROM db_masters.emp_salary s WHERE s.empid = e.id AND IFNULL(s.isactive, 1) = 1) AS gradeid
    FROM db_masters.employee e WHERE (IFNULL(coid, 0) = 0 OR e.coid = coid) AND e.isactive = 1 ORDER BY e.empname;
  SELECT c.id, c.courserefno, c.courseid, c.coursedescription, c.coursedatefrom, c.coursedateto FROM training c
   WHERE (IFNULL(coid, 0) = 0 OR c.coid = coid) ORDER BY c.coursedatefrom;
END //

-- A page of the trainings of the calendar (reference or description LIKE search, starting between fromdate and todate, of status), with
-- how many employees are allocated; then the total count.
CREATE PROCEDURE pr_gettraininglist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                    fromdate VARCHAR(30), todate VARCHAR(30), status VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id, c.courserefno, c.courseid, c.coursedescription, c.coursedatefrom, c.coursedateto, c.coursedays, c.coursehours,
         c.venuetype, c.venueid, c.facultytype, c.facultyid, c.coursestatusid, c.trainingcost, c.trainingbtchsize,
         (SELECT COUNT(*) FROM trainingallocation a WHERE a.trgid = c.id) AS allocated
    FROM training c
   WHERE (IFNULL(coid, 0) = 0 OR c.coid = coid) AND (IFNULL(status, '') = '' OR c.coursestatusid = status)
     AND (db_general.fn_todate(fromdate) IS NULL OR c.coursedatefrom >= db_general.fn_todate(fromdate))
     AND (db_general.fn_todate(todate) IS NULL OR c.coursedatefrom <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR c.courserefno LIKE CONCAT('%', search, '%') OR c.coursedescription LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'coursedescription', c.coursedescription, LPAD(c.id, 10, '0')), NULL) DESC,
            IF(sort = 'coursedescription', c.coursedescription, LPAD(c.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The training, its allocated employees, and the requests it answers.
CREATE PROCEDURE pr_gettrainingData(coid INT, boid INT, id INT)
BEGIN
  SELECT c.* FROM training c WHERE c.id = id;
  SELECT a.id, a.trgid, a.reqid, a.deptid, a.gradeid, a.empid, e.empno, e.empname
    FROM trainingallocation a JOIN db_masters.employee e ON e.id = a.empid WHERE a.trgid = id ORDER BY e.empname;
  SELECT r.id, r.reqdate, r.deptid, r.coursedescription, r.totalemployees FROM trainingrequest r WHERE r.trgid = id ORDER BY r.id;
END //

-- statementtype Insert adds the training (the one row of training_tvp) with its allocated employees, Update changes the one its id names
-- and replaces them; the requests of reqarr (ids, comma separated) become this training's. No description, a reference number that another
-- training has, or an end before the start answers id 0.
CREATE PROCEDURE pr_savetrainingcalender(statementtype VARCHAR(20), userid INT, training_tvp LONGTEXT, allocateemparr_tvp LONGTEXT, reqarr VARCHAR(4000))
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_trg AS
    SELECT 
           NULLIF(j.id, '') AS id, j.courserefno, NULLIF(j.courseid, '') AS courseid, j.coursedescription,
           db_general.fn_todate(j.coursedatefrom) AS coursedatefrom, db_general.fn_todate(j.coursedateto) AS coursedateto,
           NULLIF(j.coursedays, '') AS coursedays, j.coursestarttime, j.courseendtime, NULLIF(j.coursehours, '') AS coursehours,
           j.venuetype, NULLIF(j.venueid, '') AS venueid, NULLIF(j.coursestatusid, '') AS coursestatusid, j.coursefacilities,
           j.facultytype, NULLIF(j.facultyid, '') AS facultyid, NULLIF(j.coursemajorareaid, '') AS coursemajorareaid,
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.trainingcost, '') AS trainingcost,
           NULLIF(j.trainingbtchsize, '') AS trainingbtchsize
      FROM JSON_TABLE(IFNULL(training_tvp, '[]'), '$[*]' COLUMNS(
         id VARCHAR(200) PATH '$.id', courserefno VARCHAR(200) PATH '$.courserefno', courseid VARCHAR(200) PATH '$.courseid',
         coursedescription VARCHAR(200) PATH '$.coursedescription', coursedatefrom VARCHAR(200) PATH '$.coursedatefrom',
         coursedateto VARCHAR(200) PATH '$.coursedateto', coursedays VARCHAR(200) PATH '$.coursedays',
         coursestarttime VARCHAR(200) PATH '$.coursestarttime', courseendtime VARCHAR(200) PATH '$.courseendtime',
         coursehours VARCHAR(200) PATH '$.coursehours', venuetype VARCHAR(200) PATH '$.venuetype', venueid VARCHAR(200) PATH '$.venueid',
         coursestatusid VARCHAR(200) PATH '$.coursestatusid', coursefacilities VARCHAR(200) PATH '$.coursefacilities',
         facultytype VARCHAR(200) PATH '$.facultytype', facultyid VARCHAR(200) PATH '$.facultyid',
         coursemajorareaid VARCHAR(200) PATH '$.coursemajorareaid', coid VARCHAR(200) PATH '$.coid', boid VARCHAR(200) PATH '$.boid',
         trainingcost VARCHAR(200) PATH '$.trainingcost', trainingbtchsize VARCHAR(200) PATH '$.trainingbtchsize')) j;
  SELECT t.id INTO v_id FROM tmp_trg t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_trg t WHERE IFNULL(t.coursedescription, '') <> '') <> 1 THEN
    SELECT 0 AS id, 'One training with a description is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM training c WHERE c.id = v_id)) THEN
    SELECT 0 AS id, 'Unknown statement type or training' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_trg t WHERE t.coursedateto < t.coursedatefrom) THEN
    SELECT 0 AS id, 'The training ends before it starts' AS message;
  ELSEIF EXISTS (SELECT 1 FROM training c JOIN tmp_trg t ON t.courserefno = c.courserefno AND c.coid <=> t.coid
                  WHERE IFNULL(t.courserefno, '') <> '' AND (statementtype = 'Insert' OR c.id <> v_id)) THEN
    SELECT 0 AS id, 'Training reference number already exists' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO training (coursedescription, createdby) SELECT t.coursedescription, userid FROM tmp_trg t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE training c SET c.modifiedby = userid, c.modifiedon = NOW() WHERE c.id = v_id;
    END IF;
    UPDATE training c JOIN tmp_trg t SET 
           c.courserefno = t.courserefno, c.courseid = t.courseid, c.coursedescription = t.coursedescription,
           c.coursedatefrom = t.coursedatefrom, c.coursedateto = t.coursedateto, c.coursedays = t.coursedays,
           c.coursestarttime = t.coursestarttime, c.courseendtime = t.courseendtime, c.coursehours = t.coursehours,
           c.venuetype = t.venuetype, c.venueid = t.venueid, c.coursestatusid = t.coursestatusid, c.coursefacilities = t.coursefacilities,
           c.facultytype = t.facultytype, c.facultyid = t.facultyid, c.coursemajorareaid = t.coursemajorareaid, c.coid = t.coid,
           c.boid = t.boid, c.trainingcost = t.trainingcost, c.trainingbtchsize = t.trainingbtchsize WHERE c.id = v_id;
    DELETE a FROM trainingallocation a WHERE a.trgid = v_id;
    INSERT INTO trainingallocation (trgid, reqid, deptid, gradeid, empid)
      SELECT DISTINCT v_id, NULLIF(j.reqid, ''), NULLIF(j.deptid, ''), NULLIF(j.gradeid, ''), NULLIF(j.empid, '')
        FROM JSON_TABLE(IFNULL(allocateemparr_tvp, '[]'), '$[*]' COLUMNS(reqid VARCHAR(20) PATH '$.reqid', deptid VARCHAR(20) PATH '$.deptid',
               gradeid VARCHAR(20) PATH '$.gradeid', empid VARCHAR(20) PATH '$.empid')) j WHERE IFNULL(j.empid, '') <> '';
    UPDATE trainingrequest r SET r.trgid = v_id WHERE FIND_IN_SET(r.id, REPLACE(IFNULL(reqarr, ''), ' ', ''));
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_trg;
END //

-- Allocates the employees of the rows to the training that each row's id names (an employee already allocated stays once).
CREATE PROCEDURE pr_saveallocatetrgemploye(trainingrecommendedemp_tvp LONGTEXT)
BEGIN
  INSERT INTO trainingallocation (trgid, reqid, deptid, gradeid, empid)
    SELECT j.trgid, NULLIF(j.reqid, ''), NULLIF(j.deptid, ''), NULLIF(j.gradeid, ''), j.empid
      FROM JSON_TABLE(IFNULL(trainingrecommendedemp_tvp, '[]'), '$[*]' COLUMNS(trgid INT PATH '$.id', reqid VARCHAR(20) PATH '$.reqid',
             deptid VARCHAR(20) PATH '$.deptid', gradeid VARCHAR(20) PATH '$.gradeid', empid INT PATH '$.empid')) j
     WHERE EXISTS (SELECT 1 FROM training c WHERE c.id = j.trgid) AND EXISTS (SELECT 1 FROM db_masters.employee e WHERE e.id = j.empid)
       AND NOT EXISTS (SELECT 1 FROM trainingallocation a WHERE a.trgid = j.trgid AND a.empid = j.empid);
  SELECT ROW_COUNT() AS id, IF(ROW_COUNT() > 0, 'Allocated successfully', 'No new employee of a known training') AS message;
END //

-- A page of the training requests (description or remarks LIKE search), with the training that answers each, then the total count.
CREATE PROCEDURE pr_gettrainingrequestlist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                           search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS r.id, r.reqdate, r.deptid, r.userid, r.trainingtype, r.courseid, r.coursedescription, r.coursedatefrom, r.coursedateto,
         r.totalemployees, r.remarks, r.trgid, c.courserefno
    FROM trainingrequest r LEFT JOIN training c ON c.id = r.trgid
   WHERE (IFNULL(coid, 0) = 0 OR r.coid = coid)
     AND (IFNULL(search, '') = '' OR r.coursedescription LIKE CONCAT('%', search, '%') OR r.remarks LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'coursedescription', r.coursedescription, LPAD(r.id, 10, '0')), NULL) DESC,
            IF(sort = 'coursedescription', r.coursedescription, LPAD(r.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The request and the employees it recommends.
CREATE PROCEDURE pr_gettrainingrequestData(coid INT, boid INT, fyid INT, userid INT, id INT)
BEGIN
  SELECT r.* FROM trainingrequest r WHERE r.id = id;
  SELECT q.id, q.reqid, q.deptid, q.gradeid, q.empid, e.empno, e.empname
    FROM trainingreqemp q JOIN db_masters.employee e ON e.id = q.empid WHERE q.reqid = id ORDER BY e.empname;
END //

-- statementtype Insert adds the request (the one row of trainingreq_tvp) with its recommended employees, Update changes the one its id
-- names and replaces them. No description answers id 0.
CREATE PROCEDURE pr_savetrainingrequests(statementtype VARCHAR(20), userid INT, trainingreq_tvp LONGTEXT, trainingrecommendedemp_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_req AS
    SELECT 
           NULLIF(j.id, '') AS id, db_general.fn_todate(j.reqdate) AS reqdate, NULLIF(j.deptid, '') AS deptid,
           NULLIF(j.userid, '') AS userid, j.trainingtype, NULLIF(j.courseid, '') AS courseid, j.coursedescription,
           NULLIF(j.coursedays, '') AS coursedays, NULLIF(j.coursehours, '') AS coursehours,
           db_general.fn_todate(j.coursedatefrom) AS coursedatefrom, db_general.fn_todate(j.coursedateto) AS coursedateto, j.facultytype,
           NULLIF(j.facultyid, '') AS facultyid, j.newfacultyname, j.venuetype, NULLIF(j.venueid, '') AS venueid, j.newvenuename,
           j.remarks, NULLIF(j.totalemployees, '') AS totalemployees, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(IFNULL(trainingreq_tvp, '[]'), '$[*]' COLUMNS(
         id VARCHAR(200) PATH '$.id', reqdate VARCHAR(200) PATH '$.reqdate', deptid VARCHAR(200) PATH '$.deptid',
         userid VARCHAR(200) PATH '$.userid', trainingtype VARCHAR(200) PATH '$.trainingtype', courseid VARCHAR(200) PATH '$.courseid',
         coursedescription VARCHAR(200) PATH '$.coursedescription', coursedays VARCHAR(200) PATH '$.coursedays',
         coursehours VARCHAR(200) PATH '$.coursehours', coursedatefrom VARCHAR(200) PATH '$.coursedatefrom',
         coursedateto VARCHAR(200) PATH '$.coursedateto', facultytype VARCHAR(200) PATH '$.facultytype',
         facultyid VARCHAR(200) PATH '$.facultyid', newfacultyname VARCHAR(200) PATH '$.newfacultyname',
         venuetype VARCHAR(200) PATH '$.venuetype', venueid VARCHAR(200) PATH '$.venueid', newvenuename VARCHAR(200) PATH '$.newvenuename',
         remarks VARCHAR(200) PATH '$.remarks', totalemployees VARCHAR(200) PATH '$.totalemployees', coid VARCHAR(200) PATH '$.coid',
         boid VARCHAR(200) PATH '$.boid')) j;
  SELECT t.id INTO v_id FROM tmp_req t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_req t WHERE IFNULL(t.coursedescription, '') <> '' OR t.courseid IS NOT NULL) <> 1 THEN
    SELECT 0 AS id, 'One request with a course is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM trainingrequest r WHERE r.id = v_id)) THEN
    SELECT 0 AS id, 'Unknown statement type or request' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO trainingrequest (coursedescription, createdby) SELECT t.coursedescription, userid FROM tmp_req t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE trainingrequest r SET r.modifiedby = userid, r.modifiedon = NOW() WHERE r.id = v_id;
    END IF;
    UPDATE trainingrequest r JOIN tmp_req t SET 
           r.reqdate = t.reqdate, r.deptid = t.deptid, r.userid = t.userid, r.trainingtype = t.trainingtype, r.courseid = t.courseid,
           r.coursedescription = t.coursedescription, r.coursedays = t.coursedays, r.coursehours = t.coursehours,
           r.coursedatefrom = t.coursedatefrom, r.coursedateto = t.coursedateto, r.facultytype = t.facultytype, r.facultyid = t.facultyid,
           r.newfacultyname = t.newfacultyname, r.venuetype = t.venuetype, r.venueid = t.venueid, r.newvenuename = t.newvenuename,
           r.remarks = t.remarks, r.totalemployees = t.totalemployees, r.coid = t.coid, r.boid = t.boid WHERE r.id = v_id;
    DELETE q FROM trainingreqemp q WHERE q.reqid = v_id;
    INSERT INTO trainingreqemp (reqid, deptid, gradeid, empid)
      SELECT v_id, NULLIF(j.deptid, ''), NULLIF(j.gradeid, ''), NULLIF(j.empid, '')
        FROM JSON_TABLE(IFNULL(trainingrecommendedemp_tvp, '[]'), '$[*]' COLUMNS(deptid VARCHAR(20) PATH '$.deptid', gradeid VARCHAR(20) PATH '$.gradeid',
               empid VARCHAR(20) PATH '$.empid')) j WHERE IFNULL(j.empid, '') <> '';
    UPDATE trainingrequest r SET r.totalemployees = IFNULL(r.totalemployees, (SELECT COUNT(*) FROM trainingreqemp q WHERE q.reqid = v_id)) WHERE r.id = v_id;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_req;
END //

-- The trainings of the year (or starting between fromDate and toDate) with their allocated employees' count; of empid (allocated),
-- deptid (an allocated employee's department), statusid, reference or description LIKE search.
CREATE PROCEDURE pr_gettrainingcalenderData(coid INT, boid INT, fyid INT, year INT, fromDate DATE, toDate DATE, empid VARCHAR(20), deptid VARCHAR(20),
                                            statusid VARCHAR(20), search VARCHAR(200))
BEGIN
  SELECT c.id, c.courserefno, c.courseid, c.coursedescription, c.coursedatefrom, c.coursedateto, c.coursestarttime, c.courseendtime, c.venuetype,
         c.venueid, c.facultytype, c.facultyid, c.coursestatusid, (SELECT COUNT(*) FROM trainingallocation a WHERE a.trgid = c.id) AS allocated
    FROM training c
   WHERE (IFNULL(coid, 0) = 0 OR c.coid = coid)
     AND (IF(fromDate IS NULL AND toDate IS NULL, IFNULL(year, 0) = 0 OR YEAR(c.coursedatefrom) = year, 1))
     AND (fromDate IS NULL OR c.coursedatefrom >= fromDate) AND (toDate IS NULL OR c.coursedatefrom <= toDate)
     AND (IFNULL(statusid, '') = '' OR c.coursestatusid = statusid)
     AND (IFNULL(empid, '') = '' OR EXISTS (SELECT 1 FROM trainingallocation a WHERE a.trgid = c.id AND a.empid = empid))
     AND (IFNULL(deptid, '') = '' OR EXISTS (SELECT 1 FROM trainingallocation a JOIN db_masters.employee e ON e.id = a.empid
                                              WHERE a.trgid = c.id AND e.deptid = deptid))
     AND (IFNULL(search, '') = '' OR c.courserefno LIKE CONCAT('%', search, '%') OR c.coursedescription LIKE CONCAT('%', search, '%'))
   ORDER BY c.coursedatefrom, c.id;
END //

-- A page of the feedback given (of trainingtype trgtype; training LIKE search; given between fromdate and todate), then the total count.
CREATE PROCEDURE pr_gettrainingfeedbacklist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, trgtype CHAR(5), sort VARCHAR(50),
                                            sortorder VARCHAR(10), search VARCHAR(200), fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS f.id, f.trgid, c.courserefno, c.coursedescription, f.trainingtype, f.isattendedbefore, f.isrecommend,
         f.overallsatifaction, f.remarks, f.createdby, f.createdon
    FROM trainingfeedback f LEFT JOIN training c ON c.id = f.trgid
   WHERE (IFNULL(coid, 0) = 0 OR f.coid = coid) AND (IFNULL(trgtype, '') = '' OR f.trainingtype = trgtype)
     AND (db_general.fn_todate(fromdate) IS NULL OR DATE(f.createdon) >= db_general.fn_todate(fromdate))
     AND (db_general.fn_todate(todate) IS NULL OR DATE(f.createdon) <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR c.coursedescription LIKE CONCAT('%', search, '%') OR c.courserefno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', LPAD(f.id, 10, '0'), NULL) DESC, LPAD(f.id, 10, '0')
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The feedback and its rows.
CREATE PROCEDURE pr_gettrainingfeedback(coid INT, boid INT, id INT, trgtype CHAR(5))
BEGIN
  SELECT f.*, c.courserefno, c.coursedescription FROM trainingfeedback f LEFT JOIN training c ON c.id = f.trgid WHERE f.id = id;
  SELECT d.* FROM trainingfeedbackdtl d WHERE d.fbid = id ORDER BY d.id;
END //

-- statementtype Insert adds the feedback (the one row of trgfeedback_tvp) with its rows, Update changes the one its id names and replaces
-- them. A training that is not in the calendar answers id 0.
CREATE PROCEDURE pr_savetrainingfeedback(statementtype VARCHAR(20), userid INT, trgfeedback_tvp LONGTEXT, trgfeedbackdtl_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_fb AS
    SELECT 
           NULLIF(j.id, '') AS id, NULLIF(j.trgid, '') AS trgid, IFNULL(j.isattendedbefore, '') IN ('1', 'true') AS isattendedbefore,
           j.reasons, IFNULL(j.isrecommend, '') IN ('1', 'true') AS isrecommend, j.remarks,
           NULLIF(j.overallsatifaction, '') AS overallsatifaction, j.trainingtype, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid,
           NULLIF(j.fyid, '') AS fyid
      FROM JSON_TABLE(IFNULL(trgfeedback_tvp, '[]'), '$[*]' COLUMNS(
         id VARCHAR(200) PATH '$.id', trgid VARCHAR(200) PATH '$.trgid', isattendedbefore VARCHAR(200) PATH '$.isattendedbefore',
         reasons VARCHAR(200) PATH '$.reasons', isrecommend VARCHAR(200) PATH '$.isrecommend', remarks VARCHAR(200) PATH '$.remarks',
         overallsatifaction VARCHAR(200) PATH '$.overallsatifaction', trainingtype VARCHAR(200) PATH '$.trainingtype',
         coid VARCHAR(200) PATH '$.coid', boid VARCHAR(200) PATH '$.boid', fyid VARCHAR(200) PATH '$.fyid')) j;
  SELECT t.id INTO v_id FROM tmp_fb t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_fb t JOIN training c ON c.id = t.trgid) <> 1 THEN
    SELECT 0 AS id, 'One feedback on a training of the calendar is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM trainingfeedback f WHERE f.id = v_id)) THEN
    SELECT 0 AS id, 'Unknown statement type or feedback' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO trainingfeedback (trgid, createdby) SELECT t.trgid, userid FROM tmp_fb t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE trainingfeedback f SET f.modifiedby = userid, f.modifiedon = NOW() WHERE f.id = v_id;
    END IF;
    UPDATE trainingfeedback f JOIN tmp_fb t SET 
           f.trgid = t.trgid, f.isattendedbefore = t.isattendedbefore, f.reasons = t.reasons, f.isrecommend = t.isrecommend,
           f.remarks = t.remarks, f.overallsatifaction = t.overallsatifaction, f.trainingtype = t.trainingtype, f.coid = t.coid,
           f.boid = t.boid, f.fyid = t.fyid WHERE f.id = v_id;
    DELETE d FROM trainingfeedbackdtl d WHERE d.fbid = v_id;
    INSERT INTO trainingfeedbackdtl (
          trg_kra_catgid, trg_kra_id, feedbacktype, fbid)
      SELECT 
          NULLIF(j.trg_kra_catgid, ''), NULLIF(j.trg_kra_id, ''), j.feedbacktype, v_id
        FROM JSON_TABLE(IFNULL(trgfeedbackdtl_tvp, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', trg_kra_catgid VARCHAR(200) PATH '$.trg_kra_catgid', trg_kra_id VARCHAR(200) PATH '$.trg_kra_id',
             feedbacktype VARCHAR(200) PATH '$.feedbacktype')) j;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_fb;
END //

-- A page of the attendance sheets (training LIKE search; of trainings starting between fromdate and todate) with the attended count,
-- then the total count.
CREATE PROCEDURE pr_gettrainingattendancelist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                              search VARCHAR(200), fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS a.id, a.trgid, c.courserefno, c.coursedescription, c.coursedatefrom, c.coursedateto, a.remarks,
         (SELECT COUNT(*) FROM trainingattendancedtl d WHERE d.attid = a.id AND d.isattended = 1) AS attended,
         (SELECT COUNT(*) FROM trainingattendancedtl d WHERE d.attid = a.id) AS employees, a.createdon
    FROM trainingattendance a JOIN training c ON c.id = a.trgid
   WHERE (IFNULL(coid, 0) = 0 OR a.coid = coid)
     AND (db_general.fn_todate(fromdate) IS NULL OR c.coursedatefrom >= db_general.fn_todate(fromdate))
     AND (db_general.fn_todate(todate) IS NULL OR c.coursedatefrom <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR c.coursedescription LIKE CONCAT('%', search, '%') OR c.courserefno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', LPAD(a.id, 10, '0'), NULL) DESC, LPAD(a.id, 10, '0')
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The attendance sheet whose id is given, or that of the training trgtype names (GettrainingattendanceData sends its trainingid as @trgtype),
-- then its rows; a training without a sheet yet gives its allocated employees, not marked.
CREATE PROCEDURE pr_gettrainingattendance(coid INT, boid INT, id INT, trgtype INT)
BEGIN
  DECLARE v_id INT DEFAULT IFNULL(NULLIF(id, 0), (SELECT MAX(a.id) FROM trainingattendance a WHERE a.trgid = trgtype));
  SELECT a.*, c.courserefno, c.coursedescription FROM trainingattendance a JOIN training c ON c.id = a.trgid WHERE a.id = v_id;
  IF v_id IS NULL THEN
    SELECT NULL AS id, NULL AS attid, a.empid, e.empno, e.empname, NULL AS isattended, NULL AS attendeddate
      FROM trainingallocation a JOIN db_masters.employee e ON e.id = a.empid WHERE a.trgid = trgtype ORDER BY e.empname;
  ELSE
    SELECT d.id, d.attid, d.empid, e.empno, e.empname, d.isattended, d.attendeddate
      FROM trainingattendancedtl d JOIN db_masters.employee e ON e.id = d.empid WHERE d.attid = v_id ORDER BY e.empname;
  END IF;
END //

-- statementtype Insert adds the attendance sheet of a training (the one row of trghdrattendance_tvp) with a row a employee, Update changes
-- the one its id names and replaces its rows. A training not in the calendar, or a second sheet for it, answers id 0.
CREATE PROCEDURE pr_savetrainingattendance(statementtype VARCHAR(20), userid INT, trghdrattendance_tvp LONGTEXT, trgdtlattendance_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_att AS
    SELECT 
           NULLIF(j.id, '') AS id, NULLIF(j.trgid, '') AS trgid, j.remarks, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid,
           NULLIF(j.fyid, '') AS fyid
      FROM JSON_TABLE(IFNULL(trghdrattendance_tvp, '[]'), '$[*]' COLUMNS(
         id VARCHAR(200) PATH '$.id', trgid VARCHAR(200) PATH '$.trgid', remarks VARCHAR(200) PATH '$.remarks',
         coid VARCHAR(200) PATH '$.coid', boid VARCHAR(200) PATH '$.boid', fyid VARCHAR(200) PATH '$.fyid')) j;
  SELECT t.id INTO v_id FROM tmp_att t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_att t JOIN training c ON c.id = t.trgid) <> 1 THEN
    SELECT 0 AS id, 'One attendance sheet of a training of the calendar is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM trainingattendance a WHERE a.id = v_id)) THEN
    SELECT 0 AS id, 'Unknown statement type or attendance sheet' AS message;
  ELSEIF EXISTS (SELECT 1 FROM trainingattendance a JOIN tmp_att t ON t.trgid = a.trgid WHERE statementtype = 'Insert' OR a.id <> v_id) THEN
    SELECT 0 AS id, 'The attendance of this training is already entered' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO trainingattendance (trgid, createdby) SELECT t.trgid, userid FROM tmp_att t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE trainingattendance a SET a.modifiedby = userid, a.modifiedon = NOW() WHERE a.id = v_id;
    END IF;
    UPDATE trainingattendance a JOIN tmp_att t SET 
           a.trgid = t.trgid, a.remarks = t.remarks, a.coid = t.coid, a.boid = t.boid, a.fyid = t.fyid WHERE a.id = v_id;
    DELETE d FROM trainingattendancedtl d WHERE d.attid = v_id;
    INSERT INTO trainingattendancedtl (
          empid, isattended, attendeddate, attid)
      SELECT 
          NULLIF(j.empid, ''), IFNULL(j.isattended, '') IN ('1', 'true'), db_general.fn_todate(j.attendeddate), v_id
        FROM JSON_TABLE(IFNULL(trgdtlattendance_tvp, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', empid VARCHAR(200) PATH '$.empid', isattended VARCHAR(200) PATH '$.isattended',
             attendeddate VARCHAR(200) PATH '$.attendeddate')) j;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_att;
END //

-- A page of each employee's trainings: nominated (allocated) and whether attended (trgtype 'A': attended only, 'N': nominated and not
-- attended); employee or training LIKE search; then the total count.
CREATE PROCEDURE pr_getattendedornominatedtraining(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, trgtype CHAR(1), sort VARCHAR(50),
                                                   sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS x.* FROM (
    SELECT a.empid, e.empno, e.empname, e.deptid, c.id AS trgid, c.courserefno, c.coursedescription, c.coursedatefrom, c.coursedateto,
           IFNULL((SELECT MAX(d.isattended) FROM trainingattendance h JOIN trainingattendancedtl d ON d.attid = h.id
                    WHERE h.trgid = c.id AND d.empid = a.empid), 0) AS isattended
      FROM trainingallocation a JOIN training c ON c.id = a.trgid JOIN db_masters.employee e ON e.id = a.empid
     WHERE (IFNULL(coid, 0) = 0 OR c.coid = coid)
       AND (IFNULL(search, '') = '' OR e.empname LIKE CONCAT('%', search, '%') OR e.empno LIKE CONCAT('%', search, '%')
            OR c.coursedescription LIKE CONCAT('%', search, '%') OR c.courserefno LIKE CONCAT('%', search, '%'))) x
   WHERE IFNULL(trgtype, '') NOT IN ('A', 'N') OR x.isattended = IF(trgtype = 'A', 1, 0)
   ORDER BY IF(sortorder = 'desc', IF(sort = 'empname', x.empname, DATE_FORMAT(x.coursedatefrom, '%Y%m%d')), NULL) DESC,
            IF(sort = 'empname', x.empname, DATE_FORMAT(x.coursedatefrom, '%Y%m%d')), x.empname
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Whether the training already has an attendance sheet or feedback (a training with either is not to be changed or removed).
CREATE PROCEDURE pr_checktrainingrecordexists(trgid INT)
BEGIN
  SELECT (SELECT COUNT(*) FROM trainingattendance a WHERE a.trgid = trgid) AS attendance,
         (SELECT COUNT(*) FROM trainingfeedback f WHERE f.trgid = trgid) AS feedback,
         EXISTS (SELECT 1 FROM trainingattendance a WHERE a.trgid = trgid) OR EXISTS (SELECT 1 FROM trainingfeedback f WHERE f.trgid = trgid) AS isexists;
END //

-- Training reports of the year (or between fromDate and toDate): reportid 1 each training with its nominated and attended employees and
-- cost; 2 each employee's trainings with attendance; any other the feedback of each training (count, recommended, average satisfaction).
-- Filtered by empid, deptid, trgid, statusid and the feedback's trainingtype (trgtype).
CREATE PROCEDURE pr_gettrainingreportdata(coid INT, boid INT, fyid INT, userid INT, reportid INT, year INT, fromDate DATE, toDate DATE, empid VARCHAR(20),
                                          deptid VARCHAR(20), trgid VARCHAR(20), statusid VARCHAR(20), trgtype CHAR(5))
BEGIN
  CREATE TEMPORARY TABLE tmp_t AS
    SELECT c.id, c.courserefno, c.coursedescription, c.coursedatefrom, c.coursedateto, c.coursestatusid, c.trainingcost FROM training c
     WHERE (IFNULL(coid, 0) = 0 OR c.coid = coid) AND (IF(fromDate IS NULL AND toDate IS NULL, IFNULL(year, 0) = 0 OR YEAR(c.coursedatefrom) = year, 1))
       AND (fromDate IS NULL OR c.coursedatefrom >= fromDate) AND (toDate IS NULL OR c.coursedatefrom <= toDate)
       AND (IFNULL(trgid, '') = '' OR c.id = trgid) AND (IFNULL(statusid, '') = '' OR c.coursestatusid = statusid);
  CREATE TEMPORARY TABLE tmp_e AS
    SELECT t.id AS trgid, a.empid, e.empno, e.empname, e.deptid,
           IFNULL((SELECT MAX(d.isattended) FROM trainingattendance h JOIN trainingattendancedtl d ON d.attid = h.id
                    WHERE h.trgid = t.id AND d.empid = a.empid), 0) AS isattended
      FROM tmp_t t JOIN trainingallocation a ON a.trgid = t.id JOIN db_masters.employee e ON e.id = a.empid
     WHERE (IFNULL(empid, '') = '' OR a.empid = empid) AND (IFNULL(deptid, '') = '' OR e.deptid = deptid);
  IF reportid = 1 THEN
    SELECT t.id, t.courserefno, t.coursedescription, t.coursedatefrom, t.coursedateto, t.trainingcost,
           (SELECT COUNT(*) FROM tmp_e x WHERE x.trgid = t.id) AS nominated, (SELECT SUM(x.isattended) FROM tmp_e x WHERE x.trgid = t.id) AS attended
      FROM tmp_t t ORDER BY t.coursedatefrom, t.id;
  ELSEIF reportid = 2 THEN
    SELECT x.empid, x.empno, x.empname, x.deptid, t.id AS trgid, t.courserefno, t.coursedescription, t.coursedatefrom, x.isattended
      FROM tmp_e x JOIN tmp_t t ON t.id = x.trgid ORDER BY x.empname, t.coursedatefrom;
  ELSE
    SELECT t.id, t.courserefno, t.coursedescription, COUNT(f.id) AS feedbacks, SUM(f.isrecommend) AS recommended,
           AVG(f.overallsatifaction) AS avgsatisfaction
      FROM tmp_t t JOIN trainingfeedback f ON f.trgid = t.id WHERE IFNULL(trgtype, '') = '' OR f.trainingtype = trgtype
     GROUP BY t.id, t.courserefno, t.coursedescription ORDER BY t.id;
  END IF;
  DROP TEMPORARY TABLE tmp_t;
  DROP TEMPORARY TABLE tmp_e;
END //

DELIMITER ;
