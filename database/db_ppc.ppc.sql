-- db_ppc, production planning and control: the stage/parameter tree, models, workstation calendars, job cards (JCN) with their
-- stages, parameters, documents and workstation priority, job progress, job process templates, and the reports over them.

-- the tree of tabs (ppc_stages_status), stages and their parameters that every PPC screen shows; no job saves them
CREATE TABLE ppc_stages_status (id INT AUTO_INCREMENT PRIMARY KEY, tabname VARCHAR(100) NOT NULL, tabclass VARCHAR(100), iscalendarreqd TINYINT(1) NOT NULL DEFAULT 0);
CREATE TABLE ppc_stages (id INT AUTO_INCREMENT PRIMARY KEY, stagename VARCHAR(100) NOT NULL, statusid INT NOT NULL, isparent TINYINT(1) NOT NULL DEFAULT 0);
CREATE TABLE ppc_stageparam (id INT AUTO_INCREMENT PRIMARY KEY, paramname VARCHAR(100) NOT NULL, stageid INT NOT NULL, typeid INT, typename VARCHAR(50),
  querytxt VARCHAR(1000), columnlength INT, columnwidth INT, isreadonly TINYINT(1) NOT NULL DEFAULT 0);
CREATE TABLE ppc_paramradio (id INT AUTO_INCREMENT PRIMARY KEY, stageparamid INT NOT NULL, radioname VARCHAR(100), radiovalue VARCHAR(100));
CREATE TABLE ppc_workstation (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, deptid INT, coid INT, boid INT);

INSERT INTO ppc_stages_status (id, tabname, tabclass, iscalendarreqd) VALUES (1, 'Fabrication', 'fabrication', 0), (2, 'Assembly', 'assembly', 1);
INSERT INTO ppc_stages (id, stagename, statusid) VALUES (1, 'Cutting', 1), (2, 'Welding', 1), (3, 'Fitting', 2);
INSERT INTO ppc_stageparam (id, paramname, stageid, typeid, typename, querytxt, columnlength, columnwidth) VALUES
  (1, 'Thickness mm', 1, 1, 'Text', NULL, 10, 100),
  (2, 'Department', 2, 3, 'Dropdown', 'SELECT d.id, d.name FROM db_masters.department d ORDER BY d.id', 0, 150),
  (3, 'Quality check', 3, 4, 'Radio', NULL, 0, 100);
INSERT INTO ppc_paramradio (id, stageparamid, radioname, radiovalue) VALUES (1, 3, 'Pass', 'P'), (2, 3, 'Fail', 'F');
INSERT INTO ppc_workstation (id, name, deptid, coid, boid) VALUES (1, 'Laser cutter', 1, 1, 1), (2, 'Welding bay', 1, 1, 1);

CREATE TABLE ppc_model (id INT AUTO_INCREMENT PRIMARY KEY, prodcategoryid INT, modelname VARCHAR(200) NOT NULL, shortname VARCHAR(100),
  drawingfileref VARCHAR(200), technicalspecs VARCHAR(1000), srno INT, lastjcn VARCHAR(50), coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
-- one row a workstation and day; isholiday for the week-rest days
CREATE TABLE ppc_wkstn_calendar (id INT AUTO_INCREMENT PRIMARY KEY, workstationid INT NOT NULL, calendardate DATE NOT NULL, shifstartsat VARCHAR(10),
  shifthrs DECIMAL(9,2), offhrs DECIMAL(9,2), mainthrs DECIMAL(9,2), extendedhrs DECIMAL(9,2), materialhandlinghrs DECIMAL(9,2), stdteamid INT,
  noofhelpers INT, stdmccostperhr DECIMAL(18,2), stdlabourcostperhr DECIMAL(18,2), isholiday TINYINT(1) NOT NULL DEFAULT 0, reasonid INT,
  remarks VARCHAR(500), fyid INT, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE ppc_wkstn_weekrest (id INT AUTO_INCREMENT PRIMARY KEY, workstationid INT NOT NULL, dayname VARCHAR(20) NOT NULL);
CREATE TABLE ppc_jobcard (id INT AUTO_INCREMENT PRIMARY KEY, jcn VARCHAR(50), jcndate DATE, prodcatgid INT, modelid INT, drawingfileno VARCHAR(200),
  batchsize DECIMAL(18,2), batchref VARCHAR(100), capacity VARCHAR(100), woid INT, wono VARCHAR(50), templateid INT, customerid INT,
  actualstartdate DATE, actualenddate DATE, actualhrs DECIMAL(9,2), plannedstartdate DATE, plannedenddate DATE, plannedhrs DECIMAL(9,2),
  engineerid INT, storeid INT, technicalspecs VARCHAR(1000), statusid INT, priority INT, prodtypeid INT, targetdate DATE, remarks VARCHAR(500),
  coid INT, boid INT, fyid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT,
  modifiedon DATETIME, reason VARCHAR(500), jcntype VARCHAR(20), deptid INT, itemid INT, blankno VARCHAR(50));
CREATE TABLE ppc_jobcard_dtl (id INT AUTO_INCREMENT PRIMARY KEY, jcnid INT NOT NULL, sectionid INT, completiondate DATE, isactivity TINYINT(1) NOT NULL DEFAULT 0);
CREATE TABLE ppc_jobcard_stage (id INT AUTO_INCREMENT PRIMARY KEY, jcnid INT NOT NULL, stageid INT NOT NULL, isstagechecked TINYINT(1) NOT NULL DEFAULT 0,
  completepercent INT, closedondate DATE, closedattime VARCHAR(10), startdate DATE, startattime VARCHAR(10), priority INT, loadhrs DECIMAL(9,2),
  handlinghrs DECIMAL(9,2), remarks VARCHAR(500));
CREATE TABLE ppc_jobcard_param (id INT AUTO_INCREMENT PRIMARY KEY, jcnid INT NOT NULL, paramid INT NOT NULL, value1 VARCHAR(200), value2 VARCHAR(200),
  stageid INT, paramuniqid VARCHAR(50));
CREATE TABLE ppc_jobcard_addparam (id INT AUTO_INCREMENT PRIMARY KEY, jcnid INT NOT NULL, wkstnid INT, paramid INT, value1 VARCHAR(200));
CREATE TABLE ppc_jobcard_doc (id INT AUTO_INCREMENT PRIMARY KEY, jcnid INT NOT NULL, documenttypeid INT, srno INT, documentinfo VARCHAR(500),
  filename VARCHAR(300), filepath VARCHAR(1000), remarks VARCHAR(500), tablename VARCHAR(100), isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE ppc_wkstn_priority (id INT AUTO_INCREMENT PRIMARY KEY, workstationid INT NOT NULL, jcnid INT NOT NULL, sr INT, startdate DATE,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE ppc_template (id INT AUTO_INCREMENT PRIMARY KEY, templateno VARCHAR(50), templatename VARCHAR(200) NOT NULL, effectivefrom DATE,
  coid INT, boid INT, fyid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE ppc_template_dtl (id INT AUTO_INCREMENT PRIMARY KEY, templateid INT NOT NULL, modelid INT, drawingfileref VARCHAR(200));
CREATE TABLE ppc_template_stage (id INT AUTO_INCREMENT PRIMARY KEY, templateid INT NOT NULL, stageid INT NOT NULL, isstagechecked TINYINT(1) NOT NULL DEFAULT 0, completepercent INT);
CREATE TABLE ppc_template_param (id INT AUTO_INCREMENT PRIMARY KEY, templateid INT NOT NULL, paramid INT NOT NULL, value1 VARCHAR(200), value2 VARCHAR(200));

DELIMITER //

-- The tree: tabs; stages (column 4 ppc_stages_statusid links them to a tab); parameters (stages_id links them to a stage, column 6 is the
-- query of a drop-down); radio options (stageparamid). With jcnid or templateid the values saved on that job card or template come in.
CREATE PROCEDURE pr_ppctree(jcnid INT, templateid INT)
BEGIN
  SELECT t.id AS tabid, t.tabname, t.tabclass, t.iscalendarreqd FROM ppc_stages_status t ORDER BY t.id;
  SELECT s.id AS stageid, s.stagename, s.statusid AS tabid, (js.id IS NOT NULL OR ts.id IS NOT NULL) AS isstagechecked, s.statusid AS ppc_stages_statusid,
         js.closedondate, IFNULL(js.closedattime, '') AS closedattime, IFNULL(js.completepercent, IFNULL(ts.completepercent, 0)) AS complete,
         js.startdate AS StartDate, IFNULL(js.startattime, '') AS StartTime, s.isparent
    FROM ppc_stages s LEFT JOIN ppc_jobcard_stage js ON js.jcnid = jcnid AND js.stageid = s.id
         LEFT JOIN ppc_template_stage ts ON ts.templateid = templateid AND ts.stageid = s.id
   ORDER BY s.id;
  SELECT p.id AS paramid, p.paramname, p.stageid, s.statusid AS tabid, p.typeid, p.typename, p.querytxt,
         IFNULL(jp.value1, tp.value1) AS value1, IFNULL(jp.value2, tp.value2) AS value2, p.columnlength, p.columnwidth, p.isreadonly,
         IFNULL(jp.paramuniqid, p.id) AS paramuniqid, p.stageid AS stages_id
    FROM ppc_stageparam p JOIN ppc_stages s ON s.id = p.stageid
         LEFT JOIN ppc_jobcard_param jp ON jp.jcnid = jcnid AND jp.paramid = p.id
         LEFT JOIN ppc_template_param tp ON tp.templateid = templateid AND tp.paramid = p.id
   ORDER BY p.id;
  SELECT r.id AS radioid, r.radioname, r.radiovalue, r.stageparamid FROM ppc_paramradio r ORDER BY r.id;
END //

-- The tree with no values, then product categories and workstations.
CREATE PROCEDURE pr_commonapippc(coid INT, boid INT)
BEGIN
  CALL pr_ppctree(0, 0);
  SELECT c.id, c.name FROM db_mm.itemcategory c WHERE c.isactive = 1 ORDER BY c.name;
  SELECT w.id, w.name FROM ppc_workstation w ORDER BY w.id;
END //

-- The rows (id, name) of a drop-down whose query the parameter row carries.
CREATE PROCEDURE pr_getdropdownlistdata(querytxt VARCHAR(4000))
BEGIN
  SET @ppc_q = querytxt;
  PREPARE ppc_stmt FROM @ppc_q;
  EXECUTE ppc_stmt;
  DEALLOCATE PREPARE ppc_stmt;
END //

CREATE PROCEDURE pr_getppcmodelmasterlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS m.id, m.prodcategoryid, c.name AS prodcategory, m.modelname, m.shortname, m.drawingfileref, m.technicalspecs,
         m.srno, m.lastjcn, m.isactive
    FROM ppc_model m LEFT JOIN db_mm.itemcategory c ON c.id = m.prodcategoryid
   WHERE (IFNULL(coid, 0) = 0 OR m.coid = coid)
     AND (IFNULL(search, '') = '' OR m.modelname LIKE CONCAT('%', search, '%') OR m.shortname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'modelname', m.modelname, LPAD(m.id, 10, '0')), NULL) DESC,
            IF(sort = 'modelname', m.modelname, LPAD(m.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Insert or Update the one model row; a model needs a name that no other model has.
CREATE PROCEDURE pr_save_ppcmodel(statementtype VARCHAR(20), userid INT, model_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_name VARCHAR(200);
  SELECT NULLIF(j.id, ''), j.modelname INTO v_id, v_name FROM JSON_TABLE(model_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', modelname VARCHAR(200) PATH '$.modelname')) j LIMIT 1;
  IF IFNULL(v_name, '') = '' THEN
    SELECT 0 AS id, 'Model name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM ppc_model m WHERE m.modelname = v_name AND m.id <> IFNULL(IF(statementtype = 'Update', v_id, 0), 0)) THEN
    SELECT 0 AS id, 'Model name already exists' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      UPDATE ppc_model m SET m.modifiedby = userid, m.modifiedon = NOW() WHERE m.id = v_id;
    ELSE
      INSERT INTO ppc_model (modelname, createdby) VALUES (v_name, userid);
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE ppc_model m JOIN JSON_TABLE(model_tvp, '$[*]' COLUMNS(prodcategoryid VARCHAR(20) PATH '$.prodcategoryid', modelname VARCHAR(200) PATH '$.modelname',
             shortname VARCHAR(100) PATH '$.shortname', drawingfileref VARCHAR(200) PATH '$.drawingfileref', technicalspecs VARCHAR(1000) PATH '$.technicalspecs',
             srno VARCHAR(20) PATH '$.srno', lastjcn VARCHAR(50) PATH '$.lastjcn', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             isactive VARCHAR(10) PATH '$.isactive')) j
       SET m.prodcategoryid = NULLIF(j.prodcategoryid, ''), m.modelname = j.modelname, m.shortname = j.shortname, m.drawingfileref = j.drawingfileref,
           m.technicalspecs = j.technicalspecs, m.srno = NULLIF(j.srno, ''), m.lastjcn = j.lastjcn, m.coid = NULLIF(j.coid, ''), m.boid = NULLIF(j.boid, ''),
           m.isactive = IFNULL(j.isactive, '1') NOT IN ('0', 'false')
     WHERE m.id = v_id;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- Workstations; the calendar days of the year (of one workstation when workstnid is given); the week-rest days.
CREATE PROCEDURE pr_commonapi_worksation_calender(coid INT, boid INT, year INT, workstnid INT)
BEGIN
  SELECT w.id, w.name, w.deptid FROM ppc_workstation w WHERE IFNULL(coid, 0) = 0 OR w.coid = coid ORDER BY w.id;
  SELECT c.id, c.workstationid, w.name AS workstation, c.calendardate, c.shifstartsat, c.shifthrs, c.offhrs, c.mainthrs, c.extendedhrs,
         c.materialhandlinghrs, c.stdteamid, c.noofhelpers, c.stdmccostperhr, c.stdlabourcostperhr, c.isholiday, c.reasonid, c.remarks
    FROM ppc_wkstn_calendar c JOIN ppc_workstation w ON w.id = c.workstationid
   WHERE (IFNULL(year, 0) = 0 OR YEAR(c.calendardate) = year) AND (IFNULL(workstnid, 0) = 0 OR c.workstationid = workstnid)
   ORDER BY c.workstationid, c.calendardate;
  SELECT r.id, r.workstationid, r.dayname FROM ppc_wkstn_weekrest r WHERE IFNULL(workstnid, 0) = 0 OR r.workstationid = workstnid ORDER BY r.id;
END //

-- Each row of hdrarray gives a workstation one calendar row a day from calendarfromdate to calendartodate (replacing its days there);
-- the days named in weekrestarray (Monday ... Sunday) are holidays.
CREATE PROCEDURE pr_save_workstationcalendar(userid INT, hdrarray LONGTEXT, weekrestarray LONGTEXT, isreschedule INT)
BEGIN
  DECLARE v_days INT;
  CREATE TEMPORARY TABLE tmp_cal AS
    SELECT NULLIF(j.workstationid, '') AS workstationid, db_general.fn_todate(j.calendarfromdate) AS fromdate, db_general.fn_todate(j.calendartodate) AS todate,
           j.shifstartsat, NULLIF(j.shifthrs, '') AS shifthrs, NULLIF(j.offhrs, '') AS offhrs, NULLIF(j.mainthrs, '') AS mainthrs,
           NULLIF(j.extendedhrs, '') AS extendedhrs, NULLIF(j.materialhandlinghrs, '') AS materialhandlinghrs, NULLIF(j.stdteamid, '') AS stdteamid,
           NULLIF(j.noofhelpers, '') AS noofhelpers, NULLIF(j.stdmccostperhr, '') AS stdmccostperhr, NULLIF(j.stdlabourcostperhr, '') AS stdlabourcostperhr,
           IFNULL(j.isholiday, '') IN ('1', 'true') AS isholiday, NULLIF(j.reasonid, '') AS reasonid, j.remarks, NULLIF(j.fyid, '') AS fyid,
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(hdrarray, '$[*]' COLUMNS(workstationid VARCHAR(20) PATH '$.workstationid', calendarfromdate VARCHAR(30) PATH '$.calendarfromdate',
             calendartodate VARCHAR(30) PATH '$.calendartodate', shifstartsat VARCHAR(10) PATH '$.shifstartsat', shifthrs VARCHAR(20) PATH '$.shifthrs',
             offhrs VARCHAR(20) PATH '$.offhrs', mainthrs VARCHAR(20) PATH '$.mainthrs', extendedhrs VARCHAR(20) PATH '$.extendedhrs',
             materialhandlinghrs VARCHAR(20) PATH '$.materialhandlinghrs', stdteamid VARCHAR(20) PATH '$.stdteamid', noofhelpers VARCHAR(20) PATH '$.noofhelpers',
             stdmccostperhr VARCHAR(20) PATH '$.stdmccostperhr', stdlabourcostperhr VARCHAR(20) PATH '$.stdlabourcostperhr', isholiday VARCHAR(10) PATH '$.isholiday',
             reasonid VARCHAR(20) PATH '$.reasonid', remarks VARCHAR(500) PATH '$.remarks', fyid VARCHAR(20) PATH '$.fyid', coid VARCHAR(20) PATH '$.coid',
             boid VARCHAR(20) PATH '$.boid')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_cal t) OR EXISTS (SELECT 1 FROM tmp_cal t WHERE t.workstationid IS NULL OR t.fromdate IS NULL OR t.todate IS NULL OR t.todate < t.fromdate) THEN
    SELECT 0 AS id, 'Workstation and a from date not after the to date are required' AS message;
  ELSE
    DELETE r FROM ppc_wkstn_weekrest r WHERE r.workstationid IN (SELECT t.workstationid FROM tmp_cal t);
    INSERT INTO ppc_wkstn_weekrest (workstationid, dayname)
      SELECT DISTINCT t.workstationid, j.dayname FROM tmp_cal t
        JOIN JSON_TABLE(IFNULL(weekrestarray, '[]'), '$[*]' COLUMNS(dayname VARCHAR(20) PATH '$.dayname')) j WHERE IFNULL(j.dayname, '') <> '';
    SELECT MAX(DATEDIFF(t.todate, t.fromdate)) INTO v_days FROM tmp_cal t;
    DELETE c FROM ppc_wkstn_calendar c JOIN tmp_cal t ON t.workstationid = c.workstationid AND c.calendardate BETWEEN t.fromdate AND t.todate;
    INSERT INTO ppc_wkstn_calendar (workstationid, calendardate, shifstartsat, shifthrs, offhrs, mainthrs, extendedhrs, materialhandlinghrs, stdteamid,
                                    noofhelpers, stdmccostperhr, stdlabourcostperhr, isholiday, reasonid, remarks, fyid, coid, boid, createdby)
      WITH RECURSIVE days (n) AS (SELECT 0 UNION ALL SELECT d.n + 1 FROM days d WHERE d.n < v_days)
      SELECT t.workstationid, t.fromdate + INTERVAL d.n DAY, t.shifstartsat, t.shifthrs, t.offhrs, t.mainthrs, t.extendedhrs, t.materialhandlinghrs,
             t.stdteamid, t.noofhelpers, t.stdmccostperhr, t.stdlabourcostperhr,
             t.isholiday OR EXISTS (SELECT 1 FROM ppc_wkstn_weekrest r WHERE r.workstationid = t.workstationid AND r.dayname = DAYNAME(t.fromdate + INTERVAL d.n DAY)),
             t.reasonid, t.remarks, t.fyid, t.coid, t.boid, userid
        FROM tmp_cal t JOIN days d ON t.fromdate + INTERVAL d.n DAY <= t.todate;
    SELECT CAST((SELECT MIN(t.workstationid) FROM tmp_cal t) AS INT) AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_cal;
END //

-- Look-ups of the job card screen: models, templates, customers, engineers (employees), departments, stores, workstations, items.
CREATE PROCEDURE pr_jcncommonapippc(coid INT, boid INT)
BEGIN
  SELECT m.id, m.modelname AS name, m.prodcategoryid, m.drawingfileref FROM ppc_model m WHERE m.isactive = 1 ORDER BY m.modelname;
  SELECT t.id, t.templatename AS name, t.templateno FROM ppc_template t WHERE t.isactive = 1 ORDER BY t.templatename;
  SELECT p.id, p.name FROM db_masters.party p WHERE p.partytype = 'C' AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT e.id, e.empname AS name, e.deptid FROM db_masters.employee e ORDER BY e.empname;
  SELECT d.id, d.name FROM db_masters.department d ORDER BY d.name;
  SELECT s.id, s.name FROM db_mm.store s ORDER BY s.id;
  SELECT w.id, w.name FROM ppc_workstation w ORDER BY w.id;
  SELECT i.id, i.itemcode, i.itemname FROM db_mm.itemmaster i ORDER BY i.itemname;
END //

-- A page of job cards (jcn, wono, model or item LIKE search; of one department when deptid is given); then the total count.
CREATE PROCEDURE pr_getjobcardlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200), deptid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS j.id, j.jcn, j.jcndate, j.modelid, m.modelname, j.itemid, i.itemname, j.woid, j.wono, j.customerid, p.name AS customer,
         j.batchsize, j.plannedstartdate, j.plannedenddate, j.targetdate, j.statusid, j.priority, j.deptid, j.engineerid, e.empname AS engineer
    FROM ppc_jobcard j LEFT JOIN ppc_model m ON m.id = j.modelid LEFT JOIN db_mm.itemmaster i ON i.id = j.itemid
         LEFT JOIN db_masters.party p ON p.id = j.customerid LEFT JOIN db_masters.employee e ON e.id = j.engineerid
   WHERE (IFNULL(coid, 0) = 0 OR j.coid = coid) AND (IFNULL(deptid, 0) = 0 OR j.deptid = deptid)
     AND (IFNULL(search, '') = '' OR j.jcn LIKE CONCAT('%', search, '%') OR j.wono LIKE CONCAT('%', search, '%')
          OR m.modelname LIKE CONCAT('%', search, '%') OR i.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'jcn', j.jcn, LPAD(j.id, 10, '0')), NULL) DESC, IF(sort = 'jcn', j.jcn, LPAD(j.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The job card: 0 header, 1 sections, 2 stages, 3 parameters, 4 additional parameters, 5 documents, 6 workstation priority,
-- 7 model, 8 template, 9 customer, 10 engineer, 11 department, 12 store, 13 item, 14 workstations; 15-18 the tree with its values.
CREATE PROCEDURE pr_getjobcarddata(coid INT, boid INT, jcnid INT)
BEGIN
  SELECT j.* FROM ppc_jobcard j WHERE j.id = jcnid;
  SELECT d.id, d.jcnid, d.sectionid, d.completiondate, d.isactivity FROM ppc_jobcard_dtl d WHERE d.jcnid = jcnid ORDER BY d.id;
  SELECT s.id, s.jcnid, s.stageid, st.stagename, s.isstagechecked, s.completepercent, s.closedondate, s.closedattime, s.startdate, s.startattime,
         s.priority, s.loadhrs, s.handlinghrs, s.remarks
    FROM ppc_jobcard_stage s JOIN ppc_stages st ON st.id = s.stageid WHERE s.jcnid = jcnid ORDER BY s.stageid;
  SELECT p.id, p.jcnid, p.paramid, sp.paramname, p.value1, p.value2, p.stageid, p.paramuniqid
    FROM ppc_jobcard_param p JOIN ppc_stageparam sp ON sp.id = p.paramid WHERE p.jcnid = jcnid ORDER BY p.id;
  SELECT a.id, a.jcnid, a.wkstnid, a.paramid, a.value1 FROM ppc_jobcard_addparam a WHERE a.jcnid = jcnid ORDER BY a.id;
  SELECT d.id, d.jcnid, d.documenttypeid, d.srno, d.documentinfo, d.filename, d.filepath, d.remarks, d.isactive FROM ppc_jobcard_doc d WHERE d.jcnid = jcnid ORDER BY d.id;
  SELECT r.id, r.workstationid, w.name AS workstation, r.sr, r.startdate FROM ppc_wkstn_priority r JOIN ppc_workstation w ON w.id = r.workstationid
   WHERE r.jcnid = jcnid ORDER BY r.workstationid;
  SELECT m.id, m.modelname, m.drawingfileref, m.technicalspecs FROM ppc_model m JOIN ppc_jobcard j ON j.modelid = m.id WHERE j.id = jcnid;
  SELECT t.id, t.templateno, t.templatename FROM ppc_template t JOIN ppc_jobcard j ON j.templateid = t.id WHERE j.id = jcnid;
  SELECT p.id, p.name FROM db_masters.party p JOIN ppc_jobcard j ON j.customerid = p.id WHERE j.id = jcnid;
  SELECT e.id, e.empname FROM db_masters.employee e JOIN ppc_jobcard j ON j.engineerid = e.id WHERE j.id = jcnid;
  SELECT d.id, d.name FROM db_masters.department d JOIN ppc_jobcard j ON j.deptid = d.id WHERE j.id = jcnid;
  SELECT s.id, s.name FROM db_mm.store s JOIN ppc_jobcard j ON j.storeid = s.id WHERE j.id = jcnid;
  SELECT i.id, i.itemcode, i.itemname FROM db_mm.itemmaster i JOIN ppc_jobcard j ON j.itemid = i.id WHERE j.id = jcnid;
  SELECT w.id, w.name FROM ppc_workstation w ORDER BY w.id;
  CALL pr_ppctree(jcnid, 0);
END //

-- Insert or Update a job card with its sections, stages, parameters and additional parameters (the rows are replaced on Update).
-- A job card needs a date and a model or an item.
CREATE PROCEDURE pr_savejobcard(statementtype VARCHAR(20), userid INT, hdrarray LONGTEXT, dtlarray LONGTEXT, stagearray LONGTEXT, paramarray LONGTEXT,
                                additionalparamarray LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_jc AS
    SELECT NULLIF(j.id, '') AS id, j.jcn, db_general.fn_todate(j.jcndate) AS jcndate, NULLIF(j.prodcatgid, '') AS prodcatgid, NULLIF(j.modelid, '') AS modelid,
           j.drawingfileno, NULLIF(j.batchsize, '') AS batchsize, j.batchref, j.capacity, NULLIF(j.woid, '') AS woid, j.wono,
           NULLIF(j.templateid, '') AS templateid, NULLIF(j.customerid, '') AS customerid, db_general.fn_todate(j.actualstartdate) AS actualstartdate,
           db_general.fn_todate(j.actualenddate) AS actualenddate, NULLIF(j.actualhrs, '') AS actualhrs, db_general.fn_todate(j.plannedstartdate) AS plannedstartdate,
           db_general.fn_todate(j.plannedenddate) AS plannedenddate, NULLIF(j.plannedhrs, '') AS plannedhrs, NULLIF(j.engineerid, '') AS engineerid,
           NULLIF(j.storeid, '') AS storeid, j.technicalspecs, NULLIF(j.statusid, '') AS statusid, NULLIF(j.priority, '') AS priority,
           NULLIF(j.prodtypeid, '') AS prodtypeid, db_general.fn_todate(j.targetdate) AS targetdate, j.remarks, NULLIF(j.coid, '') AS coid,
           NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid, j.reason, j.jcntype, NULLIF(j.deptid, '') AS deptid, NULLIF(j.itemid, '') AS itemid, j.blankno
      FROM JSON_TABLE(hdrarray, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', jcn VARCHAR(50) PATH '$.jcn', jcndate VARCHAR(30) PATH '$.jcndate',
             prodcatgid VARCHAR(20) PATH '$.prodcatgid', modelid VARCHAR(20) PATH '$.modelid', drawingfileno VARCHAR(200) PATH '$.drawingfileno',
             batchsize VARCHAR(20) PATH '$.batchsize', batchref VARCHAR(100) PATH '$.batchref', capacity VARCHAR(100) PATH '$.capacity',
             woid VARCHAR(20) PATH '$.woid', wono VARCHAR(50) PATH '$.wono', templateid VARCHAR(20) PATH '$.templateid', customerid VARCHAR(20) PATH '$.customerid',
             actualstartdate VARCHAR(30) PATH '$.actualstartdate', actualenddate VARCHAR(30) PATH '$.actualenddate', actualhrs VARCHAR(20) PATH '$.actualhrs',
             plannedstartdate VARCHAR(30) PATH '$.plannedstartdate', plannedenddate VARCHAR(30) PATH '$.plannedenddate', plannedhrs VARCHAR(20) PATH '$.plannedhrs',
             engineerid VARCHAR(20) PATH '$.engineerid', storeid VARCHAR(20) PATH '$.storeid', technicalspecs VARCHAR(1000) PATH '$.technicalspecs',
             statusid VARCHAR(20) PATH '$.statusid', priority VARCHAR(20) PATH '$.priority', prodtypeid VARCHAR(20) PATH '$.prodtypeid',
             targetdate VARCHAR(30) PATH '$.targetdate', remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             fyid VARCHAR(20) PATH '$.fyid', reason VARCHAR(500) PATH '$.reason', jcntype VARCHAR(20) PATH '$.jcntype', deptid VARCHAR(20) PATH '$.deptid',
             itemid VARCHAR(20) PATH '$.itemid', blankno VARCHAR(50) PATH '$.blankno')) j;
  SELECT t.id INTO v_id FROM tmp_jc t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_jc t WHERE t.jcndate IS NOT NULL AND (t.modelid IS NOT NULL OR t.itemid IS NOT NULL)) <> 1 THEN
    SELECT 0 AS id, 'One job card with a date and a model or item is required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM ppc_jobcard c WHERE c.id = v_id) THEN
    SELECT 0 AS id, 'Job card not found' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      UPDATE ppc_jobcard c SET c.modifiedby = userid, c.modifiedon = NOW() WHERE c.id = v_id;
    ELSE
      INSERT INTO ppc_jobcard (createdby) VALUES (userid);
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE ppc_jobcard c JOIN tmp_jc t
       SET c.jcn = IFNULL(NULLIF(t.jcn, ''), IFNULL(c.jcn, CONCAT('JCN/', v_id))), c.jcndate = t.jcndate, c.prodcatgid = t.prodcatgid, c.modelid = t.modelid,
           c.drawingfileno = t.drawingfileno, c.batchsize = t.batchsize, c.batchref = t.batchref, c.capacity = t.capacity, c.woid = t.woid, c.wono = t.wono,
           c.templateid = t.templateid, c.customerid = t.customerid, c.actualstartdate = t.actualstartdate, c.actualenddate = t.actualenddate,
           c.actualhrs = t.actualhrs, c.plannedstartdate = t.plannedstartdate, c.plannedenddate = t.plannedenddate, c.plannedhrs = t.plannedhrs,
           c.engineerid = t.engineerid, c.storeid = t.storeid, c.technicalspecs = t.technicalspecs, c.statusid = IFNULL(t.statusid, IFNULL(c.statusid, 1)),
           c.priority = t.priority, c.prodtypeid = t.prodtypeid, c.targetdate = t.targetdate, c.remarks = t.remarks, c.coid = t.coid, c.boid = t.boid,
           c.fyid = t.fyid, c.reason = t.reason, c.jcntype = t.jcntype, c.deptid = t.deptid, c.itemid = t.itemid, c.blankno = t.blankno
     WHERE c.id = v_id;
    DELETE d FROM ppc_jobcard_dtl d WHERE d.jcnid = v_id;
    INSERT INTO ppc_jobcard_dtl (jcnid, sectionid, completiondate, isactivity)
      SELECT v_id, NULLIF(j.sectionid, ''), db_general.fn_todate(j.completiondate), IFNULL(j.isactivity, '') IN ('1', 'true')
        FROM JSON_TABLE(IFNULL(dtlarray, '[]'), '$[*]' COLUMNS(sectionid VARCHAR(20) PATH '$.sectionid', completiondate VARCHAR(30) PATH '$.completiondate',
               isactivity VARCHAR(10) PATH '$.isactivity')) j;
    DELETE s FROM ppc_jobcard_stage s WHERE s.jcnid = v_id;
    INSERT INTO ppc_jobcard_stage (jcnid, stageid, isstagechecked, completepercent, closedondate, closedattime, startdate, startattime, priority, loadhrs,
                                   handlinghrs, remarks)
      SELECT v_id, j.stageid, IFNULL(j.isstagechecked, '') IN ('1', 'true'), NULLIF(j.completepercent, ''), db_general.fn_todate(j.closedondate),
             j.closedattime, db_general.fn_todate(j.startdate), j.startattime, NULLIF(j.priority, ''), NULLIF(j.loadhrs, ''), NULLIF(j.handlinghrs, ''), j.remarks
        FROM JSON_TABLE(IFNULL(stagearray, '[]'), '$[*]' COLUMNS(stageid VARCHAR(20) PATH '$.stageid', isstagechecked VARCHAR(10) PATH '$.isstagechecked',
               completepercent VARCHAR(20) PATH '$.completepercent', closedondate VARCHAR(30) PATH '$.closedondate', closedattime VARCHAR(10) PATH '$.closedattime',
               startdate VARCHAR(30) PATH '$.startdate', startattime VARCHAR(10) PATH '$.startattime', priority VARCHAR(20) PATH '$.priority',
               loadhrs VARCHAR(20) PATH '$.loadhrs', handlinghrs VARCHAR(20) PATH '$.handlinghrs', remarks VARCHAR(500) PATH '$.remarks')) j
       WHERE IFNULL(j.stageid, '') <> '';
    DELETE p FROM ppc_jobcard_param p WHERE p.jcnid = v_id;
    INSERT INTO ppc_jobcard_param (jcnid, paramid, value1, value2, stageid, paramuniqid)
      SELECT v_id, j.paramid, j.value1, j.value2, NULLIF(j.stageid, ''), j.paramuniqid
        FROM JSON_TABLE(IFNULL(paramarray, '[]'), '$[*]' COLUMNS(paramid VARCHAR(20) PATH '$.paramid', value1 VARCHAR(200) PATH '$.value1',
               value2 VARCHAR(200) PATH '$.value2', stageid VARCHAR(20) PATH '$.stageid', paramuniqid VARCHAR(50) PATH '$.paramuniqid')) j
       WHERE IFNULL(j.paramid, '') <> '';
    DELETE a FROM ppc_jobcard_addparam a WHERE a.jcnid = v_id;
    INSERT INTO ppc_jobcard_addparam (jcnid, wkstnid, paramid, value1)
      SELECT v_id, NULLIF(j.wkstnid, ''), NULLIF(j.paramid, ''), j.value1
        FROM JSON_TABLE(IFNULL(additionalparamarray, '[]'), '$[*]' COLUMNS(wkstnid VARCHAR(20) PATH '$.wkstnid', paramid VARCHAR(20) PATH '$.paramid',
               value1 VARCHAR(200) PATH '$.value1')) j;
    SELECT v_id AS id, (SELECT c.jcn FROM ppc_jobcard c WHERE c.id = v_id) AS jcn, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_jc;
END //

-- An uploaded file of job card id: the row of documentarray with its documenttypeid gets the file; a document with no row yet is added.
CREATE PROCEDURE pr_savejcnuploadfileinfo(statementtype VARCHAR(20), userid VARCHAR(20), filename VARCHAR(300), ImageInfo VARCHAR(1000), remarks VARCHAR(500),
                                          tablename VARCHAR(100), id VARCHAR(20), documenttypeid VARCHAR(20), documentarray LONGTEXT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM ppc_jobcard c WHERE c.id = id) THEN
    SELECT 0 AS id, 'Job card not found' AS message;
  ELSE
    INSERT INTO ppc_jobcard_doc (jcnid, documenttypeid, srno, documentinfo, filename, filepath, remarks, tablename, createdby)
      SELECT id, NULLIF(documenttypeid, ''), NULLIF(j.srno, ''), j.documentinfo, filename, ImageInfo, remarks, tablename, NULLIF(userid, '')
        FROM (SELECT 1) one LEFT JOIN JSON_TABLE(IFNULL(documentarray, '[]'), '$[*]' COLUMNS(documenttypeid VARCHAR(20) PATH '$.documenttypeid',
               srno VARCHAR(20) PATH '$.srno', documentinfo VARCHAR(500) PATH '$.documentinfo')) j ON j.documenttypeid = documenttypeid
       LIMIT 1;
    SELECT LAST_INSERT_ID() AS id, 'Uploaded successfully' AS message;
  END IF;
END //

-- The first start and last close of the job card's stages, with its planned dates.
CREATE PROCEDURE pr_getjcnstartenddate(coid INT, boid INT, jcnid BIGINT)
BEGIN
  SELECT c.id AS jcnid, c.jcn, c.plannedstartdate, c.plannedenddate, MIN(s.startdate) AS startdate, MAX(s.closedondate) AS enddate,
         SUM(IFNULL(s.loadhrs, 0) + IFNULL(s.handlinghrs, 0)) AS totalhrs
    FROM ppc_jobcard c LEFT JOIN ppc_jobcard_stage s ON s.jcnid = c.id WHERE c.id = jcnid GROUP BY c.id, c.jcn, c.plannedstartdate, c.plannedenddate;
END //

-- Customers, then the open work orders (db_production.woheader, the work-order module's); deptid is the caller's and filters nothing.
CREATE PROCEDURE pr_getcustomersandwo(coid INT, boid INT, deptid BIGINT)
BEGIN
  SELECT p.id, p.name FROM db_masters.party p WHERE p.partytype = 'C' AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT w.id AS woid, w.wono, w.wodate, w.status, w.expectedcompletiondate FROM db_production.woheader w
   WHERE w.isactive = 1 AND (IFNULL(coid, 0) = 0 OR w.coid = coid) ORDER BY w.id;
END //

-- The items of a work order (db_production.wodetail) with the quantity that job cards of the department already carry and what is left.
CREATE PROCEDURE pr_getworkorderitems(coid INT, boid INT, deptid BIGINT, woid BIGINT)
BEGIN
  SELECT d.id AS wodtlid, d.woid, d.itemid, i.itemcode, i.itemname, d.quantity AS qty,
         IFNULL((SELECT SUM(c.batchsize) FROM ppc_jobcard c WHERE c.woid = d.woid AND c.itemid = d.itemid AND (IFNULL(deptid, 0) = 0 OR c.deptid = deptid)), 0) AS onjobcards,
         d.quantity - IFNULL((SELECT SUM(c.batchsize) FROM ppc_jobcard c WHERE c.woid = d.woid AND c.itemid = d.itemid AND (IFNULL(deptid, 0) = 0 OR c.deptid = deptid)), 0) AS pendingqty
    FROM db_production.wodetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE d.woid = woid ORDER BY d.id;
END //

-- The job cards queued at a workstation in their priority order (one job card when jcnid is given).
CREATE PROCEDURE pr_getworstationitems(coid INT, boid INT, userid INT, wkstnid BIGINT, jcnid BIGINT)
BEGIN
  SELECT r.sr, r.workstationid, w.name AS workstation, r.jcnid, c.jcn, c.itemid, i.itemname, c.modelid, m.modelname, c.batchsize, r.startdate, c.plannedhrs
    FROM ppc_wkstn_priority r JOIN ppc_workstation w ON w.id = r.workstationid JOIN ppc_jobcard c ON c.id = r.jcnid
         LEFT JOIN db_mm.itemmaster i ON i.id = c.itemid LEFT JOIN ppc_model m ON m.id = c.modelid
   WHERE (IFNULL(wkstnid, 0) = 0 OR r.workstationid = wkstnid) AND (IFNULL(jcnid, 0) = 0 OR r.jcnid = jcnid)
   ORDER BY r.workstationid, r.sr;
END //

-- The queue of each workstation named in dtlprioritydata is replaced by its rows (sr = place in the queue); the start date comes from the
-- header row with the same row number.
CREATE PROCEDURE pr_insertupdatewkstnpriority(coid INT, boid INT, userid INT, hdrprioritydata LONGTEXT, dtlprioritydata LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_pr AS
    SELECT j.row, NULLIF(j.sr, '') AS sr, NULLIF(j.jcnid, '') AS jcnid, NULLIF(j.workstationid, '') AS workstationid
      FROM JSON_TABLE(IFNULL(dtlprioritydata, '[]'), '$[*]' COLUMNS(row VARCHAR(20) PATH '$.row', sr VARCHAR(20) PATH '$.sr', jcnid VARCHAR(20) PATH '$.jcnid',
             workstationid VARCHAR(20) PATH '$.workstationid')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_pr t) OR EXISTS (SELECT 1 FROM tmp_pr t WHERE t.jcnid IS NULL OR t.workstationid IS NULL) THEN
    SELECT 0 AS id, 'Each row needs a job card and a workstation' AS message;
  ELSE
    DELETE r FROM ppc_wkstn_priority r WHERE r.workstationid IN (SELECT t.workstationid FROM tmp_pr t);
    INSERT INTO ppc_wkstn_priority (workstationid, jcnid, sr, startdate, coid, boid, createdby)
      SELECT t.workstationid, t.jcnid, t.sr, db_general.fn_todate(h.startdate), coid, boid, userid
        FROM tmp_pr t LEFT JOIN JSON_TABLE(IFNULL(hdrprioritydata, '[]'), '$[*]' COLUMNS(row VARCHAR(20) PATH '$.row', workstationid VARCHAR(20) PATH '$.workstationid',
               startdate VARCHAR(30) PATH '$.startdate')) h ON h.row = t.row AND h.workstationid = t.workstationid;
    SELECT COUNT(*) AS id, 'Saved successfully' AS message FROM tmp_pr t;
  END IF;
  DROP TEMPORARY TABLE tmp_pr;
END //

-- The finished job card goes to its store: status wostatusid, and its batch of the item enters the store in the stock ledger (once).
CREATE PROCEDURE transferitemtostore(coid INT, boid INT, userid INT, wostatusid INT, jcnid BIGINT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM ppc_jobcard c WHERE c.id = jcnid AND c.itemid IS NOT NULL AND IFNULL(c.batchsize, 0) > 0) THEN
    SELECT 0 AS id, 'Job card with an item and a batch size not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM db_mm.stockledger l WHERE l.trantype = 'JCN' AND l.tranid = jcnid) THEN
    SELECT 0 AS id, 'Already transferred to store' AS message;
  ELSE
    UPDATE ppc_jobcard c SET c.statusid = wostatusid, c.actualenddate = IFNULL(c.actualenddate, CURDATE()), c.modifiedby = userid, c.modifiedon = NOW()
     WHERE c.id = jcnid;
    INSERT INTO db_mm.stockledger (itemid, storeid, trantype, tranid, tranno, trandate, qty, batchno, coid, boid, fyid, createdby)
      SELECT c.itemid, IFNULL(c.storeid, 1), 'JCN', c.id, c.jcn, CURDATE(), c.batchsize, c.batchref, IFNULL(c.coid, coid), IFNULL(c.boid, boid), c.fyid, userid
        FROM ppc_jobcard c WHERE c.id = jcnid;
    SELECT jcnid AS id, 'Transferred to store' AS message;
  END IF;
END //

-- A page of job cards with the progress of their stages (closed of all); then the total count.
CREATE PROCEDURE pr_getjobsummarylistforjcn(PageNumber INT, PageSize INT, coid INT, boid INT, deptid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                            search VARCHAR(200), statusid INT, prdntypeid INT, engineerid INT, fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id, c.jcn, c.jcndate, c.modelid, m.modelname, c.itemid, i.itemname, c.wono, c.statusid, c.reason, c.prodtypeid,
         c.engineerid, e.empname AS engineer, c.plannedstartdate, c.plannedenddate, c.targetdate,
         (SELECT COUNT(*) FROM ppc_jobcard_stage s WHERE s.jcnid = c.id) AS totalstages,
         (SELECT COUNT(*) FROM ppc_jobcard_stage s WHERE s.jcnid = c.id AND s.closedondate IS NOT NULL) AS closedstages
    FROM ppc_jobcard c LEFT JOIN ppc_model m ON m.id = c.modelid LEFT JOIN db_mm.itemmaster i ON i.id = c.itemid
         LEFT JOIN db_masters.employee e ON e.id = c.engineerid
   WHERE (IFNULL(coid, 0) = 0 OR c.coid = coid) AND (IFNULL(deptid, 0) = 0 OR c.deptid = deptid)
     AND (IFNULL(statusid, 0) = 0 OR c.statusid = statusid) AND (IFNULL(prdntypeid, 0) = 0 OR c.prodtypeid = prdntypeid)
     AND (IFNULL(engineerid, 0) = 0 OR c.engineerid = engineerid)
     AND (db_general.fn_todate(fromdate) IS NULL OR c.jcndate >= db_general.fn_todate(fromdate))
     AND (db_general.fn_todate(todate) IS NULL OR c.jcndate <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR c.jcn LIKE CONCAT('%', search, '%') OR m.modelname LIKE CONCAT('%', search, '%') OR i.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'jcn', c.jcn, LPAD(c.id, 10, '0')), NULL) DESC, IF(sort = 'jcn', c.jcn, LPAD(c.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The job card; tabs; its stages (column 4 ppc_stages_statusid); the parameters of its stages with their values (stages_id at column 6).
CREATE PROCEDURE pr_getjobstatusforjcn(coid INT, boid INT, jcnid BIGINT)
BEGIN
  SELECT c.id, c.jcn, c.jcndate, c.statusid, c.reason, c.modelid, c.itemid FROM ppc_jobcard c WHERE c.id = jcnid;
  SELECT t.id AS tabid, t.tabname, t.tabclass FROM ppc_stages_status t ORDER BY t.id;
  SELECT s.stageid, st.stagename, st.statusid AS tabid, IFNULL(d.isactivity, 0) AS isactivity, st.statusid AS ppc_stages_statusid, s.closedondate,
         IFNULL(s.closedattime, '') AS closedattime, IFNULL(s.completepercent, 0) AS complete
    FROM ppc_jobcard_stage s JOIN ppc_stages st ON st.id = s.stageid LEFT JOIN ppc_jobcard_dtl d ON d.jcnid = s.jcnid AND d.sectionid = s.stageid
   WHERE s.jcnid = jcnid ORDER BY s.stageid;
  SELECT p.paramid, sp.paramname, sp.stageid, st.statusid AS tabid, sp.typeid, sp.typename, sp.stageid AS stages_id, p.value1, p.value2,
         sp.columnlength, sp.columnwidth
    FROM ppc_jobcard_param p JOIN ppc_stageparam sp ON sp.id = p.paramid JOIN ppc_stages st ON st.id = sp.stageid
   WHERE p.jcnid = jcnid ORDER BY p.paramid;
END //

-- The stages of stagearray are closed on their date and time; their job cards get statusid and reason.
CREATE PROCEDURE pr_updatejobprogressstatus(userid INT, statusid INT, wostatusid INT, reason VARCHAR(500), stagearray LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_st AS
    SELECT NULLIF(j.jcnid, '') AS jcnid, NULLIF(j.stageid, '') AS stageid, db_general.fn_todate(j.closedondate) AS closedondate, j.closedattime
      FROM JSON_TABLE(IFNULL(stagearray, '[]'), '$[*]' COLUMNS(jcnid VARCHAR(20) PATH '$.jcnid', stageid VARCHAR(20) PATH '$.stageid',
             closedondate VARCHAR(30) PATH '$.closedondate', closedattime VARCHAR(10) PATH '$.closedattime')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_st t JOIN ppc_jobcard_stage s ON s.jcnid = t.jcnid AND s.stageid = t.stageid) THEN
    SELECT 0 AS id, 'No stage of a job card was given' AS message;
  ELSE
    UPDATE ppc_jobcard_stage s JOIN tmp_st t ON s.jcnid = t.jcnid AND s.stageid = t.stageid
       SET s.closedondate = t.closedondate, s.closedattime = t.closedattime, s.completepercent = IF(t.closedondate IS NULL, s.completepercent, 100);
    UPDATE ppc_jobcard c SET c.statusid = IFNULL(statusid, c.statusid), c.reason = IFNULL(reason, c.reason), c.modifiedby = userid, c.modifiedon = NOW()
     WHERE c.id IN (SELECT t.jcnid FROM tmp_st t);
    SELECT CAST((SELECT MIN(t.jcnid) FROM tmp_st t) AS INT) AS id, 'Updated successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_st;
END //

CREATE PROCEDURE pr_getjobprocesstemplatelist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.id, t.templateno, t.templatename, t.effectivefrom, t.isactive,
         (SELECT COUNT(*) FROM ppc_template_stage s WHERE s.templateid = t.id) AS stages
    FROM ppc_template t
   WHERE (IFNULL(coid, 0) = 0 OR t.coid = coid)
     AND (IFNULL(search, '') = '' OR t.templatename LIKE CONCAT('%', search, '%') OR t.templateno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'templatename', t.templatename, LPAD(t.id, 10, '0')), NULL) DESC,
            IF(sort = 'templatename', t.templatename, LPAD(t.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The template: 0 header, 1 models, 2 stages; 3-6 the tree with the template's values.
CREATE PROCEDURE pr_getjobprocesstemplatedata(coid INT, boid INT, templateid INT, type VARCHAR(20), woid VARCHAR(20), itemid VARCHAR(20))
BEGIN
  SELECT t.id, t.templateno, t.templatename, t.effectivefrom, t.coid, t.boid, t.fyid, t.isactive FROM ppc_template t WHERE t.id = templateid;
  SELECT d.id, d.templateid, d.modelid, m.modelname, d.drawingfileref FROM ppc_template_dtl d LEFT JOIN ppc_model m ON m.id = d.modelid
   WHERE d.templateid = templateid ORDER BY d.id;
  SELECT s.id, s.templateid, s.stageid, st.stagename, s.isstagechecked, s.completepercent FROM ppc_template_stage s JOIN ppc_stages st ON st.id = s.stageid
   WHERE s.templateid = templateid ORDER BY s.stageid;
  CALL pr_ppctree(0, templateid);
END //

-- Insert or Update a template with its models, stages and parameter values; a template needs a name that no other template has.
CREATE PROCEDURE pr_savejobprocesstemplate(statementtype VARCHAR(20), userid INT, hdrarray LONGTEXT, dtlarray LONGTEXT, stagearray LONGTEXT, paramarray LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_name VARCHAR(200);
  SELECT NULLIF(j.id, ''), j.templatename INTO v_id, v_name FROM JSON_TABLE(hdrarray, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', templatename VARCHAR(200) PATH '$.templatename')) j LIMIT 1;
  IF IFNULL(v_name, '') = '' THEN
    SELECT 0 AS id, 'Template name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM ppc_template t WHERE t.templatename = v_name AND t.id <> IFNULL(IF(statementtype = 'Update', v_id, 0), 0)) THEN
    SELECT 0 AS id, 'Template name already exists' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      UPDATE ppc_template t SET t.modifiedby = userid, t.modifiedon = NOW() WHERE t.id = v_id;
    ELSE
      INSERT INTO ppc_template (templatename, createdby) VALUES (v_name, userid);
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE ppc_template t JOIN JSON_TABLE(hdrarray, '$[*]' COLUMNS(templateno VARCHAR(50) PATH '$.templateno', templatename VARCHAR(200) PATH '$.templatename',
             effectivefrom VARCHAR(30) PATH '$.effectivefrom', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid',
             isactive VARCHAR(10) PATH '$.isactive')) j
       SET t.templateno = IFNULL(NULLIF(j.templateno, ''), CONCAT('TPL/', v_id)), t.templatename = j.templatename,
           t.effectivefrom = db_general.fn_todate(j.effectivefrom), t.coid = NULLIF(j.coid, ''), t.boid = NULLIF(j.boid, ''), t.fyid = NULLIF(j.fyid, ''),
           t.isactive = IFNULL(j.isactive, '1') NOT IN ('0', 'false')
     WHERE t.id = v_id;
    DELETE d FROM ppc_template_dtl d WHERE d.templateid = v_id;
    INSERT INTO ppc_template_dtl (templateid, modelid, drawingfileref)
      SELECT v_id, NULLIF(j.modelid, ''), j.drawingfileref
        FROM JSON_TABLE(IFNULL(dtlarray, '[]'), '$[*]' COLUMNS(modelid VARCHAR(20) PATH '$.modelid', drawingfileref VARCHAR(200) PATH '$.drawingfileref')) j;
    DELETE s FROM ppc_template_stage s WHERE s.templateid = v_id;
    INSERT INTO ppc_template_stage (templateid, stageid, isstagechecked, completepercent)
      SELECT v_id, j.stageid, IFNULL(j.isstagechecked, '') IN ('1', 'true'), NULLIF(j.completepercent, '')
        FROM JSON_TABLE(IFNULL(stagearray, '[]'), '$[*]' COLUMNS(stageid VARCHAR(20) PATH '$.stageid', isstagechecked VARCHAR(10) PATH '$.isstagechecked',
               completepercent VARCHAR(20) PATH '$.completepercent')) j
       WHERE IFNULL(j.stageid, '') <> '';
    DELETE p FROM ppc_template_param p WHERE p.templateid = v_id;
    INSERT INTO ppc_template_param (templateid, paramid, value1, value2)
      SELECT v_id, j.paramid, j.value1, j.value2
        FROM JSON_TABLE(IFNULL(paramarray, '[]'), '$[*]' COLUMNS(paramid VARCHAR(20) PATH '$.paramid', value1 VARCHAR(200) PATH '$.value1',
               value2 VARCHAR(200) PATH '$.value2')) j
       WHERE IFNULL(j.paramid, '') <> '';
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- A page of job card stages (stage started or closed in the dates; of one stage or job card status); then the total count.
CREATE PROCEDURE pr_getjcnwiseppcreport(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                        statusid INT, stageid INT, fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id AS jcnid, c.jcn, c.jcndate, c.statusid, m.modelname, i.itemname, s.stageid, st.stagename, s.startdate, s.startattime,
         s.closedondate, s.closedattime, s.completepercent, s.loadhrs, s.handlinghrs,
         IF(s.closedondate IS NOT NULL, 'Closed', IF(s.startdate IS NOT NULL, 'Started', 'Pending')) AS stagestatus
    FROM ppc_jobcard_stage s JOIN ppc_jobcard c ON c.id = s.jcnid JOIN ppc_stages st ON st.id = s.stageid
         LEFT JOIN ppc_model m ON m.id = c.modelid LEFT JOIN db_mm.itemmaster i ON i.id = c.itemid
   WHERE (IFNULL(coid, 0) = 0 OR c.coid = coid) AND (IFNULL(statusid, 0) = 0 OR c.statusid = statusid) AND (IFNULL(stageid, 0) = 0 OR s.stageid = stageid)
     AND (db_general.fn_todate(fromdate) IS NULL OR IFNULL(s.closedondate, IFNULL(s.startdate, c.jcndate)) >= db_general.fn_todate(fromdate))
     AND (db_general.fn_todate(todate) IS NULL OR IFNULL(s.startdate, c.jcndate) <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR c.jcn LIKE CONCAT('%', search, '%') OR st.stagename LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', LPAD(c.id, 10, '0'), NULL) DESC, LPAD(c.id, 10, '0'), s.stageid
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- reportid 2: the load of each workstation (queued job cards and their planned hours); else the job card register. Both of the job card
-- dates in fromdate..todate and of the given workstation, engineer, department, item and work order.
CREATE PROCEDURE reports_getppcregisterdata(coid INT, boid INT, fyid INT, userid INT, fromdate DATE, todate DATE, reportid INT, workstnid INT, engrid INT,
                                            deptid INT, itemid INT, woid INT)
BEGIN
  IF IFNULL(reportid, 0) = 2 THEN
    SELECT w.id AS workstationid, w.name AS workstation, COUNT(c.id) AS jobcards, SUM(IFNULL(c.plannedhrs, 0)) AS plannedhrs, MIN(r.startdate) AS firststart
      FROM ppc_workstation w JOIN ppc_wkstn_priority r ON r.workstationid = w.id JOIN ppc_jobcard c ON c.id = r.jcnid
     WHERE (IFNULL(workstnid, 0) = 0 OR w.id = workstnid) AND (fromdate IS NULL OR c.jcndate >= fromdate) AND (todate IS NULL OR c.jcndate <= todate)
       AND (IFNULL(engrid, 0) = 0 OR c.engineerid = engrid) AND (IFNULL(deptid, 0) = 0 OR c.deptid = deptid)
       AND (IFNULL(itemid, 0) = 0 OR c.itemid = itemid) AND (IFNULL(woid, 0) = 0 OR c.woid = woid)
     GROUP BY w.id, w.name ORDER BY w.id;
  ELSE
    SELECT c.id, c.jcn, c.jcndate, c.wono, m.modelname, i.itemname, c.batchsize, e.empname AS engineer, d.name AS department, c.statusid,
           c.plannedstartdate, c.plannedenddate, c.actualstartdate, c.actualenddate, c.plannedhrs,
           (SELECT COUNT(*) FROM ppc_jobcard_stage s WHERE s.jcnid = c.id AND s.closedondate IS NOT NULL) AS closedstages,
           (SELECT COUNT(*) FROM ppc_jobcard_stage s WHERE s.jcnid = c.id) AS totalstages
      FROM ppc_jobcard c LEFT JOIN ppc_model m ON m.id = c.modelid LEFT JOIN db_mm.itemmaster i ON i.id = c.itemid
           LEFT JOIN db_masters.employee e ON e.id = c.engineerid LEFT JOIN db_masters.department d ON d.id = c.deptid
     WHERE (IFNULL(coid, 0) = 0 OR c.coid = coid) AND (fromdate IS NULL OR c.jcndate >= fromdate) AND (todate IS NULL OR c.jcndate <= todate)
       AND (IFNULL(workstnid, 0) = 0 OR EXISTS (SELECT 1 FROM ppc_wkstn_priority r WHERE r.jcnid = c.id AND r.workstationid = workstnid))
       AND (IFNULL(engrid, 0) = 0 OR c.engineerid = engrid) AND (IFNULL(deptid, 0) = 0 OR c.deptid = deptid)
       AND (IFNULL(itemid, 0) = 0 OR c.itemid = itemid) AND (IFNULL(woid, 0) = 0 OR c.woid = woid)
     ORDER BY c.jcndate, c.id;
  END IF;
END //

-- The working days of the workstation in fromdate..todate: hours available (shift - off - maintenance + extended), hours booked by the
-- job cards queued there from that day, and hours free.
CREATE PROCEDURE pr_getworkstationavailableslot_new(coid INT, boid INT, workstnid INT, fromdate DATE, todate DATE)
BEGIN
  SELECT c.workstationid, c.calendardate, c.shifstartsat,
         IFNULL(c.shifthrs, 0) - IFNULL(c.offhrs, 0) - IFNULL(c.mainthrs, 0) + IFNULL(c.extendedhrs, 0) AS availablehrs,
         IFNULL(b.bookedhrs, 0) AS bookedhrs,
         IFNULL(c.shifthrs, 0) - IFNULL(c.offhrs, 0) - IFNULL(c.mainthrs, 0) + IFNULL(c.extendedhrs, 0) - IFNULL(b.bookedhrs, 0) AS freehrs
    FROM ppc_wkstn_calendar c
         LEFT JOIN (SELECT r.workstationid, r.startdate, SUM(IFNULL(j.plannedhrs, 0)) AS bookedhrs FROM ppc_wkstn_priority r JOIN ppc_jobcard j ON j.id = r.jcnid
                     GROUP BY r.workstationid, r.startdate) b ON b.workstationid = c.workstationid AND b.startdate = c.calendardate
   WHERE c.workstationid = workstnid AND c.isholiday = 0 AND (fromdate IS NULL OR c.calendardate >= fromdate) AND (todate IS NULL OR c.calendardate <= todate)
   ORDER BY c.calendardate;
END //

-- The first working day from startdate on which the workstation has free hours.
CREATE PROCEDURE pr_calc_workstation_available(workstnid INT, startdate DATETIME, coid INT, boid INT)
BEGIN
  SELECT c.workstationid, c.calendardate AS availabledate, c.shifstartsat AS availableat,
         IFNULL(c.shifthrs, 0) - IFNULL(c.offhrs, 0) - IFNULL(c.mainthrs, 0) + IFNULL(c.extendedhrs, 0)
           - IFNULL((SELECT SUM(IFNULL(j.plannedhrs, 0)) FROM ppc_wkstn_priority r JOIN ppc_jobcard j ON j.id = r.jcnid
                      WHERE r.workstationid = c.workstationid AND r.startdate = c.calendardate), 0) AS freehrs
    FROM ppc_wkstn_calendar c
   WHERE c.workstationid = workstnid AND c.isholiday = 0 AND c.calendardate >= DATE(IFNULL(startdate, NOW()))
  HAVING freehrs > 0
   ORDER BY c.calendardate LIMIT 1;
END //

DELIMITER ;
