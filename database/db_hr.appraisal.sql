-- Appraisal: appraisal dues (the employee, when, the appraiser and reviewer users and their confirmations), the appraisals
-- with their KRA rows. The next due date is the employee's appraisalduedate.
CREATE TABLE appraisal (
  id INT AUTO_INCREMENT PRIMARY KEY, apr_kra_catgid INT, empid INT, current_designation VARCHAR(200), current_dept VARCHAR(200),
  deptid INT, fyid INT, apr_from DATE, apr_upto DATE, apr_stage VARCHAR(200), apr_byid INT, apr_completedon DATE, apr_reviewbyid INT,
  review_completedon DATE, apr_total_marks DECIMAL(18,2), apr_max_marks DECIMAL(18,2), apr_rating VARCHAR(200),
  review_total_marks DECIMAL(18,2), review_max_marks DECIMAL(18,2), review_rating VARCHAR(200), apr_final_remarks VARCHAR(200),
  review_final_remarks VARCHAR(200), apr_trg_needs VARCHAR(200), review_trg_needs VARCHAR(200), md_final_remarks VARCHAR(200),
  md_final_rating VARCHAR(200), md_completed_date DATE, md_trg_needs VARCHAR(200), coid INT, boid INT, empappraisalid INT, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE appraisal_dtl (
  id INT AUTO_INCREMENT PRIMARY KEY, apr_id INT, apr_kra_srno INT, apr_kraname VARCHAR(200), apr_kradetail VARCHAR(200),
  apr_marks_rating VARCHAR(200), apr_marksawarded DECIMAL(18,2), apr_max_marks DECIMAL(18,2), apr_remarks VARCHAR(200), apr_ratingid INT,
  apr_rating VARCHAR(200), review_ratingid INT, review_rating VARCHAR(200), review_marksawarded DECIMAL(18,2),
  review_max_remarks VARCHAR(200), review_remarks VARCHAR(200));
CREATE TABLE empappraisal (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, appraisaldueon DATE, appraiserid INT, confirmedbyappraiser TINYINT(1),
  confirmedbyappraiserdate DATE, reviewerid INT, confirmbyreviewer TINYINT(1), confirmbyreviewerdate DATE, confirmedby_md TINYINT(1),
  confirmby_md_date DATE, status VARCHAR(200), iscancelled TINYINT(1), cancelledon DATE, remarks VARCHAR(200), coid INT, boid INT,
  fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

DELIMITER //

-- The look-ups of the appraisal screens: the users (appraisers, reviewers), the active employees, the stages.
CREATE PROCEDURE pr_getcommanapi_appraisal(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT u.id, u.name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT e.id, e.empno, e.empname, e.deptid, e.designationid, e.appraisalduedate FROM db_masters.employee e
   WHERE (IFNULL(coid, 0) = 0 OR e.coid = coid) AND e.isactive = 1 ORDER BY e.empname;
  SELECT s.stage FROM (SELECT 'Appraiser' AS stage UNION ALL SELECT 'Reviewer' UNION ALL SELECT 'MD' UNION ALL SELECT 'Completed') s;
END //

-- Reads the due rows of apr_data into tmp_due (the caller drops it).
CREATE PROCEDURE pr_readappraisaldues(apr_data LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_due AS
    SELECT 
           NULLIF(j.id, '') AS id, NULLIF(j.empid, '') AS empid, db_general.fn_todate(j.appraisaldueon) AS appraisaldueon,
           NULLIF(j.appraiserid, '') AS appraiserid, IFNULL(j.confirmedbyappraiser, '') IN ('1', 'true') AS confirmedbyappraiser,
           db_general.fn_todate(j.confirmedbyappraiserdate) AS confirmedbyappraiserdate, NULLIF(j.reviewerid, '') AS reviewerid,
           IFNULL(j.confirmbyreviewer, '') IN ('1', 'true') AS confirmbyreviewer,
           db_general.fn_todate(j.confirmbyreviewerdate) AS confirmbyreviewerdate,
           IFNULL(j.confirmedby_md, '') IN ('1', 'true') AS confirmedby_md, db_general.fn_todate(j.confirmby_md_date) AS confirmby_md_date,
           j.status, IFNULL(j.iscancelled, '') IN ('1', 'true') AS iscancelled, db_general.fn_todate(j.cancelledon) AS cancelledon,
           j.remarks
      FROM JSON_TABLE(IFNULL(apr_data, '[]'), '$[*]' COLUMNS(
         id VARCHAR(200) PATH '$.id', empid VARCHAR(200) PATH '$.empid', appraisaldueon VARCHAR(200) PATH '$.appraisaldueon',
         appraiserid VARCHAR(200) PATH '$.appraiserid', confirmedbyappraiser VARCHAR(200) PATH '$.confirmedbyappraiser',
         confirmedbyappraiserdate VARCHAR(200) PATH '$.confirmedbyappraiserdate', reviewerid VARCHAR(200) PATH '$.reviewerid',
         confirmbyreviewer VARCHAR(200) PATH '$.confirmbyreviewer', confirmbyreviewerdate VARCHAR(200) PATH '$.confirmbyreviewerdate',
         confirmedby_md VARCHAR(200) PATH '$.confirmedby_md', confirmby_md_date VARCHAR(200) PATH '$.confirmby_md_date',
         status VARCHAR(200) PATH '$.status', iscancelled VARCHAR(200) PATH '$.iscancelled', cancelledon VARCHAR(200) PATH '$.cancelledon',
         remarks VARCHAR(200) PATH '$.remarks')) j;
END //

-- Writes the confirmations and status of the rows of tmp_due that name a due into empappraisal.
CREATE PROCEDURE pr_updateappraisaldues()
BEGIN
  UPDATE empappraisal d JOIN tmp_due t ON t.id = d.id SET 
         d.empid = IFNULL(t.empid, d.empid), d.appraisaldueon = IFNULL(t.appraisaldueon, d.appraisaldueon),
         d.appraiserid = IFNULL(t.appraiserid, d.appraiserid),
         d.confirmedbyappraiser = IFNULL(t.confirmedbyappraiser, d.confirmedbyappraiser),
         d.confirmedbyappraiserdate = IFNULL(t.confirmedbyappraiserdate, d.confirmedbyappraiserdate),
         d.reviewerid = IFNULL(t.reviewerid, d.reviewerid), d.confirmbyreviewer = IFNULL(t.confirmbyreviewer, d.confirmbyreviewer),
         d.confirmbyreviewerdate = IFNULL(t.confirmbyreviewerdate, d.confirmbyreviewerdate),
         d.confirmedby_md = IFNULL(t.confirmedby_md, d.confirmedby_md),
         d.confirmby_md_date = IFNULL(t.confirmby_md_date, d.confirmby_md_date), d.status = IFNULL(t.status, d.status),
         d.iscancelled = IFNULL(t.iscancelled, d.iscancelled), d.cancelledon = IFNULL(t.cancelledon, d.cancelledon),
         d.remarks = IFNULL(t.remarks, d.remarks);
END //

-- Assigns the appraiser and reviewer of each row's employee: a row without id adds a due, one with id changes it.
CREATE PROCEDURE pr_saveemployeeapraisal(coid INT, boid INT, fyid INT, userid INT, apr_data LONGTEXT)
BEGIN
  CALL pr_readappraisaldues(apr_data);
  IF NOT EXISTS (SELECT 1 FROM tmp_due t) OR EXISTS (SELECT 1 FROM tmp_due t WHERE t.appraiserid IS NULL OR t.reviewerid IS NULL
                   OR NOT EXISTS (SELECT 1 FROM db_masters.employee e WHERE e.id = t.empid)) THEN
    SELECT 0 AS id, 'Each row needs an employee, an appraiser and a reviewer' AS message;
  ELSE
    UPDATE tmp_due t SET t.status = IFNULL(NULLIF(t.status, ''), 'Assigned');
    CALL pr_updateappraisaldues();
    INSERT INTO empappraisal (
      empid, appraisaldueon, appraiserid, confirmedbyappraiser, confirmedbyappraiserdate, reviewerid, confirmbyreviewer,
      confirmbyreviewerdate, confirmedby_md, confirmby_md_date, status, iscancelled, cancelledon, remarks, coid, boid, fyid, createdby)
      SELECT 
        t.empid, t.appraisaldueon, t.appraiserid, t.confirmedbyappraiser, t.confirmedbyappraiserdate, t.reviewerid, t.confirmbyreviewer,
        t.confirmbyreviewerdate, t.confirmedby_md, t.confirmby_md_date, t.status, t.iscancelled, t.cancelledon, t.remarks, coid, boid,
        fyid, userid
        FROM tmp_due t WHERE IFNULL(t.id, 0) = 0;
    SELECT (SELECT COUNT(*) FROM tmp_due) AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_due;
END //

-- A page of the employees whose appraisal is due, with their latest assignment (statustype 'U': not assigned, 'A': assigned and open,
-- 'C': completed), then the total count.
CREATE PROCEDURE pr_getempappraisallist(PageNumber INT, PageSize INT, coid INT, boid INT, statustype CHAR(1), sort VARCHAR(50), sortorder VARCHAR(10),
                                        search VARCHAR(200), dept INT, fromdate DATE, todate DATE)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS e.id AS empid, e.empno, e.empname, e.deptid, e.designationid, e.doj, e.appraisalduedate, d.id, d.appraisaldueon,
         d.appraiserid, ua.name AS appraiser, d.reviewerid, ur.name AS reviewer, d.confirmedbyappraiser, d.confirmbyreviewer, d.confirmedby_md,
         d.status, d.remarks
    FROM db_masters.employee e
    LEFT JOIN empappraisal d ON d.id = (SELECT MAX(x.id) FROM empappraisal x WHERE x.empid = e.id AND IFNULL(x.iscancelled, 0) = 0)
    LEFT JOIN db_general.users ua ON ua.id = d.appraiserid LEFT JOIN db_general.users ur ON ur.id = d.reviewerid
   WHERE e.isactive = 1 AND (e.appraisalduedate IS NOT NULL OR d.id IS NOT NULL) AND (IFNULL(coid, 0) = 0 OR e.coid = coid)
     AND (IFNULL(dept, 0) = 0 OR e.deptid = dept)
     AND (fromdate IS NULL OR IFNULL(d.appraisaldueon, e.appraisalduedate) >= fromdate)
     AND (todate IS NULL OR IFNULL(d.appraisaldueon, e.appraisalduedate) <= todate)
     AND (IFNULL(search, '') = '' OR e.empname LIKE CONCAT('%', search, '%') OR e.empno LIKE CONCAT('%', search, '%'))
     AND CASE statustype WHEN 'U' THEN d.id IS NULL WHEN 'A' THEN d.id IS NOT NULL AND IFNULL(d.status, '') <> 'Completed'
                         WHEN 'C' THEN d.status = 'Completed' ELSE 1 END
   ORDER BY IF(sortorder = 'desc', IF(sort = 'empname', e.empname, IF(sort = 'empno', e.empno, DATE_FORMAT(e.appraisalduedate, '%Y%m%d'))), NULL) DESC,
            IF(sort = 'empname', e.empname, IF(sort = 'empno', e.empno, DATE_FORMAT(e.appraisalduedate, '%Y%m%d')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Sets the next appraisal due date of each row's employee.
CREATE PROCEDURE pr_Saveappraisaldate(coid INT, boid INT, fyid INT, userid INT, nextapr_data LONGTEXT)
BEGIN
  UPDATE db_masters.employee e
    JOIN JSON_TABLE(IFNULL(nextapr_data, '[]'), '$[*]' COLUMNS(empid INT PATH '$.empid', nextaprdue VARCHAR(30) PATH '$.nextaprdue')) j ON j.empid = e.id
     SET e.appraisalduedate = db_general.fn_todate(j.nextaprdue), e.modifiedby = userid, e.modifiedon = NOW();
  SELECT ROW_COUNT() AS id, IF(ROW_COUNT() > 0, 'Saved successfully', 'No employee found') AS message;
END //

-- statementtype Insert adds the appraisal (the one row of hdr_Appr) with its KRA rows, Update changes the one its id names and replaces
-- them; the due rows of apr_data take the confirmations and status given. No employee answers id 0.
CREATE PROCEDURE pr_SaveApraisal(statementtype VARCHAR(20), hdr_Appr LONGTEXT, dtl_Appr LONGTEXT, apr_data LONGTEXT, coid INT, boid INT, fyid INT,
                                 userid INT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_apr AS
    SELECT 
           NULLIF(j.id, '') AS id, NULLIF(j.apr_kra_catgid, '') AS apr_kra_catgid, NULLIF(j.empid, '') AS empid, j.current_designation,
           j.current_dept, NULLIF(j.deptid, '') AS deptid, NULLIF(j.fyid, '') AS fyid, db_general.fn_todate(j.apr_from) AS apr_from,
           db_general.fn_todate(j.apr_upto) AS apr_upto, j.apr_stage, NULLIF(j.apr_byid, '') AS apr_byid,
           db_general.fn_todate(j.apr_completedon) AS apr_completedon, NULLIF(j.apr_reviewbyid, '') AS apr_reviewbyid,
           db_general.fn_todate(j.review_completedon) AS review_completedon, NULLIF(j.apr_total_marks, '') AS apr_total_marks,
           NULLIF(j.apr_max_marks, '') AS apr_max_marks, j.apr_rating, NULLIF(j.review_total_marks, '') AS review_total_marks,
           NULLIF(j.review_max_marks, '') AS review_max_marks, j.review_rating, j.apr_final_remarks, j.review_final_remarks,
           j.apr_trg_needs, j.review_trg_needs, j.md_final_remarks, j.md_final_rating,
           db_general.fn_todate(j.md_completed_date) AS md_completed_date, j.md_trg_needs
      FROM JSON_TABLE(IFNULL(hdr_Appr, '[]'), '$[*]' COLUMNS(
         id VARCHAR(200) PATH '$.id', apr_kra_catgid VARCHAR(200) PATH '$.apr_kra_catgid', empid VARCHAR(200) PATH '$.empid',
         current_designation VARCHAR(200) PATH '$.current_designation', current_dept VARCHAR(200) PATH '$.current_dept',
         deptid VARCHAR(200) PATH '$.deptid', fyid VARCHAR(200) PATH '$.fyid', apr_from VARCHAR(200) PATH '$.apr_from',
         apr_upto VARCHAR(200) PATH '$.apr_upto', apr_stage VARCHAR(200) PATH '$.apr_stage', apr_byid VARCHAR(200) PATH '$.apr_byid',
         apr_completedon VARCHAR(200) PATH '$.apr_completedon', apr_reviewbyid VARCHAR(200) PATH '$.apr_reviewbyid',
         review_completedon VARCHAR(200) PATH '$.review_completedon', apr_total_marks VARCHAR(200) PATH '$.apr_total_marks',
         apr_max_marks VARCHAR(200) PATH '$.apr_max_marks', apr_rating VARCHAR(200) PATH '$.apr_rating',
         review_total_marks VARCHAR(200) PATH '$.review_total_marks', review_max_marks VARCHAR(200) PATH '$.review_max_marks',
         review_rating VARCHAR(200) PATH '$.review_rating', apr_final_remarks VARCHAR(200) PATH '$.apr_final_remarks',
         review_final_remarks VARCHAR(200) PATH '$.review_final_remarks', apr_trg_needs VARCHAR(200) PATH '$.apr_trg_needs',
         review_trg_needs VARCHAR(200) PATH '$.review_trg_needs', md_final_remarks VARCHAR(200) PATH '$.md_final_remarks',
         md_final_rating VARCHAR(200) PATH '$.md_final_rating', md_completed_date VARCHAR(200) PATH '$.md_completed_date',
         md_trg_needs VARCHAR(200) PATH '$.md_trg_needs')) j;
  CALL pr_readappraisaldues(apr_data);
  SELECT t.id INTO v_id FROM tmp_apr t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_apr t JOIN db_masters.employee e ON e.id = t.empid) <> 1 THEN
    SELECT 0 AS id, 'One appraisal of an employee is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM appraisal a WHERE a.id = v_id)) THEN
    SELECT 0 AS id, 'Unknown statement type or appraisal' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO appraisal (empid, coid, boid, createdby, empappraisalid) SELECT t.empid, coid, boid, userid, (SELECT MIN(d.id) FROM tmp_due d) FROM tmp_apr t;
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE appraisal a JOIN tmp_apr t SET 
           a.apr_kra_catgid = t.apr_kra_catgid, a.empid = t.empid, a.current_designation = t.current_designation,
           a.current_dept = t.current_dept, a.deptid = t.deptid, a.fyid = t.fyid, a.apr_from = t.apr_from, a.apr_upto = t.apr_upto,
           a.apr_stage = t.apr_stage, a.apr_byid = t.apr_byid, a.apr_completedon = t.apr_completedon, a.apr_reviewbyid = t.apr_reviewbyid,
           a.review_completedon = t.review_completedon, a.apr_total_marks = t.apr_total_marks, a.apr_max_marks = t.apr_max_marks,
           a.apr_rating = t.apr_rating, a.review_total_marks = t.review_total_marks, a.review_max_marks = t.review_max_marks,
           a.review_rating = t.review_rating, a.apr_final_remarks = t.apr_final_remarks, a.review_final_remarks = t.review_final_remarks,
           a.apr_trg_needs = t.apr_trg_needs, a.review_trg_needs = t.review_trg_needs, a.md_final_remarks = t.md_final_remarks,
           a.md_final_rating = t.md_final_rating, a.md_completed_date = t.md_completed_date, a.md_trg_needs = t.md_trg_needs WHERE a.id = v_id;
    DELETE d FROM appraisal_dtl d WHERE d.apr_id = v_id;
INSERT INTO appraisal_dtl (
      apr_kra_srno, apr_kraname, apr_kradetail, apr_marks_rating, apr_marksawarded, apr_max_marks, apr_remarks, apr_ratingid, apr_rating,
      review_ratingid, review_rating, review_marksawarded, review_max_remarks, review_remarks, apr_id)
  SELECT 
      NULLIF(j.apr_kra_srno, ''), j.apr_kraname, j.apr_kradetail, j.apr_marks_rating, NULLIF(j.apr_marksawarded, ''),
      NULLIF(j.apr_max_marks, ''), j.apr_remarks, NULLIF(j.apr_ratingid, ''), j.apr_rating, NULLIF(j.review_ratingid, ''), j.review_rating,
      NULLIF(j.review_marksawarded, ''), j.review_max_remarks, j.review_remarks, v_id
    FROM JSON_TABLE(IFNULL(dtl_Appr, '[]'), '$[*]' COLUMNS(
         id VARCHAR(200) PATH '$.id', apr_kra_srno VARCHAR(200) PATH '$.apr_kra_srno', apr_kraname VARCHAR(200) PATH '$.apr_kraname',
         apr_kradetail VARCHAR(200) PATH '$.apr_kradetail', apr_marks_rating VARCHAR(200) PATH '$.apr_marks_rating',
         apr_marksawarded VARCHAR(200) PATH '$.apr_marksawarded', apr_max_marks VARCHAR(200) PATH '$.apr_max_marks',
         apr_remarks VARCHAR(200) PATH '$.apr_remarks', apr_ratingid VARCHAR(200) PATH '$.apr_ratingid',
         apr_rating VARCHAR(200) PATH '$.apr_rating', review_ratingid VARCHAR(200) PATH '$.review_ratingid',
         review_rating VARCHAR(200) PATH '$.review_rating', review_marksawarded VARCHAR(200) PATH '$.review_marksawarded',
         review_max_remarks VARCHAR(200) PATH '$.review_max_remarks', review_remarks VARCHAR(200) PATH '$.review_remarks')) j;
    CALL pr_updateappraisaldues();
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_apr;
  DROP TEMPORARY TABLE tmp_due;
END //

-- A page of the appraisals (type 'A': those the user appraises, 'R': reviews; statustype: the stage; employee LIKE search), then the total.
CREATE PROCEDURE pr_getappraisallist(PageNumber INT, PageSize INT, coid INT, boid INT, statustype CHAR(20), userid INT, sort VARCHAR(50),
                                     sortorder VARCHAR(10), search VARCHAR(200), dept INT, type CHAR(1), fromdate DATE, todate DATE)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS a.id, a.empid, e.empno, e.empname, a.deptid, a.apr_from, a.apr_upto, a.apr_stage, a.apr_byid, a.apr_reviewbyid,
         a.apr_total_marks, a.apr_max_marks, a.apr_rating, a.review_total_marks, a.review_rating, a.md_final_rating, a.createdon
    FROM appraisal a JOIN db_masters.employee e ON e.id = a.empid
   WHERE (IFNULL(coid, 0) = 0 OR a.coid = coid) AND (IFNULL(statustype, '') = '' OR a.apr_stage = statustype)
     AND (IFNULL(type, '') = '' OR (type = 'A' AND a.apr_byid = userid) OR (type = 'R' AND a.apr_reviewbyid = userid))
     AND (IFNULL(dept, 0) = 0 OR a.deptid = dept) AND (fromdate IS NULL OR a.apr_from >= fromdate) AND (todate IS NULL OR a.apr_upto <= todate)
     AND (IFNULL(search, '') = '' OR e.empname LIKE CONCAT('%', search, '%') OR e.empno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'empname', e.empname, LPAD(a.id, 10, '0')), NULL) DESC, IF(sort = 'empname', e.empname, LPAD(a.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The open appraisal dues the user appraises or reviews.
CREATE PROCEDURE pr_getGetAppraisaldata(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT d.id, d.empid, e.empno, e.empname, e.deptid, e.designationid, d.appraisaldueon, d.appraiserid, d.reviewerid,
         IF(d.appraiserid = userid, 'Appraiser', 'Reviewer') AS role, d.status,
         (SELECT MAX(a.id) FROM appraisal a WHERE a.empappraisalid = d.id) AS aprid
    FROM empappraisal d JOIN db_masters.employee e ON e.id = d.empid
   WHERE (d.appraiserid = userid OR d.reviewerid = userid) AND IFNULL(d.iscancelled, 0) = 0 AND IFNULL(d.status, '') <> 'Completed'
   ORDER BY d.appraisaldueon;
END //

-- The appraisal, its KRA rows and its due row.
CREATE PROCEDURE pr_getgetallAppraisaldata(coid INT, boid INT, fyid INT, userid INT, aprid BIGINT, type VARCHAR(20))
BEGIN
  SELECT a.*, e.empno, e.empname FROM appraisal a JOIN db_masters.employee e ON e.id = a.empid WHERE a.id = aprid;
  SELECT d.* FROM appraisal_dtl d WHERE d.apr_id = aprid ORDER BY d.apr_kra_srno, d.id;
  SELECT d.* FROM empappraisal d JOIN appraisal a ON a.empappraisalid = d.id WHERE a.id = aprid;
END //

DELIMITER ;
