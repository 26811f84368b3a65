-- db_pms, projects (PMS): milestones, activity/task/team masters, templates, allocations, project plans with their activities, tasks,
-- monitoring, follow-ups and reschedules, attachments, expenses, installation teams and rosters, packing lists, tours, customer mails.

CREATE TABLE pmsmilestone (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, orderno INT);
CREATE TABLE pmsteam (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, coid INT, boid INT);
CREATE TABLE pmsexpensehead (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL);
CREATE TABLE pmssettings (id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, editpassword VARCHAR(100));
CREATE TABLE pmsactivity (id INT AUTO_INCREMENT PRIMARY KEY, msid INT, name VARCHAR(200) NOT NULL, days INT, coid INT, boid INT,
  isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pmstask (id INT AUTO_INCREMENT PRIMARY KEY, msid INT, actid INT, name VARCHAR(200) NOT NULL, days INT, dependentid INT, coid INT,
  boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pmsteammember (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, teamid INT, isteamlead TINYINT(1), membercode VARCHAR(50),
  empid INT, empcode VARCHAR(50), coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pmsprojtemplate (id INT AUTO_INCREMENT PRIMARY KEY, templatename VARCHAR(200) NOT NULL, coid INT, boid INT, fyid INT,
  isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pmsprojtemplatedtl (id INT AUTO_INCREMENT PRIMARY KEY, templateid INT NOT NULL, msid INT, actid INT, taskid INT);
CREATE TABLE pmsprojectallocation (id INT AUTO_INCREMENT PRIMARY KEY, partyid INT, projectname VARCHAR(200) NOT NULL, contactpersonid INT, oaid BIGINT,
  oadate DATE, planstartdate DATE, targetdate DATE, projecttype VARCHAR(50), projectoperationmode VARCHAR(50), customerprofile VARCHAR(500),
  projecturgency VARCHAR(50), communicationpreference VARCHAR(50), projectallocationuserid INT, coid INT, boid INT, fyid INT, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE pmsproject (id INT AUTO_INCREMENT PRIMARY KEY, projectname VARCHAR(200) NOT NULL, partyid INT, oaid BIGINT, statusid INT,
  planstartdate DATE, targetdate DATE, rescheduledate DATE, projtemplateid INT, projtype VARCHAR(20), msid INT, coid INT, boid INT, fyid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pmsprojectmsremarks (id INT AUTO_INCREMENT PRIMARY KEY, projid INT, msid INT, remarks VARCHAR(2000));
-- the project's activities; tasks, monitoring rows, follow-ups and reschedules name an activity by actid (the activity master's id, origactid)
CREATE TABLE pmsprojectactivity (id INT AUTO_INCREMENT PRIMARY KEY, projid INT, msid INT, actname VARCHAR(200), planstartdate DATE, targetdate DATE,
  actualstartdate DATE, actualenddate DATE, commdelay VARCHAR(500), responsibilityid INT, origactid INT, activitydays INT);
CREATE TABLE pmsprojecttask (id INT AUTO_INCREMENT PRIMARY KEY, projid INT, msid INT, actid INT, taskname VARCHAR(200), plannedstartdate DATE,
  targetdate DATE, actualstartdate DATE, actualenddate DATE, responsibleid INT, dutyofid INT, taskdelay VARCHAR(500), reasongrpid INT, reasonid INT,
  toinformid INT, taskdays INT, remarks VARCHAR(2000), origtaskid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT,
  modifiedon DATETIME);
CREATE TABLE pmsprojecttaskdtl (id INT AUTO_INCREMENT PRIMARY KEY, projid INT, msid INT, actid INT, taskid INT, taskdate DATE, photorecd TINYINT(1),
  photorecdondate DATE, photosentondate DATE, donepercent DECIMAL(9,2), dtlworkdone VARCHAR(2000), feedbacktoteam VARCHAR(2000),
  problemfacedbyteam VARCHAR(2000), remarks VARCHAR(2000), discipline VARCHAR(100), workefficiency VARCHAR(100), safteyequipused VARCHAR(100),
  complaintid INT, rootprobid INT, sectionid INT, deptid INT, mailedondate DATE, permanentimplid INT, ensureremarks VARCHAR(2000),
  rootproblmremarks VARCHAR(2000), actiontakenremarks VARCHAR(2000), createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT,
  modifiedon DATETIME);
CREATE TABLE pmsprojectfollowup (id INT AUTO_INCREMENT PRIMARY KEY, projid INT, msid INT, actid INT, priorityid INT, followupdate DATE,
  actionreq VARCHAR(2000), actiontaken VARCHAR(2000), actionby INT, statusid INT, nextfollowupdate DATE, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pmsprojectreschedule (id INT AUTO_INCREMENT PRIMARY KEY, projid INT, msid INT, actid INT, rescheduledate DATE, remarks VARCHAR(2000));
CREATE TABLE pmsattachment (id INT AUTO_INCREMENT PRIMARY KEY, projid VARCHAR(50), msid VARCHAR(50), actid VARCHAR(500), taskid VARCHAR(50),
  monitid VARCHAR(50), filename VARCHAR(500), imageinfo VARCHAR(1000), remarks VARCHAR(2000), tablename VARCHAR(100), createdby VARCHAR(50),
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE pmsprojectexpense (id INT AUTO_INCREMENT PRIMARY KEY, projid INT, expid INT, expamt DECIMAL(18,2), expdate DATE, approvedbyid INT,
  remarks VARCHAR(2000), createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE pmsinstallteam (id INT AUTO_INCREMENT PRIMARY KEY, projid INT, teamid INT, fromdate DATE, todate DATE, remarks VARCHAR(2000), coid INT,
  boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pmsinstallteamdtl (id INT AUTO_INCREMENT PRIMARY KEY, hdrid INT, memberid INT, teammembername VARCHAR(200), ismemberselected TINYINT(1),
  fromdate DATE, todate DATE, remarks VARCHAR(2000), advreqd DECIMAL(18,2), advgiven DECIMAL(18,2), tabillamt DECIMAL(18,2), tabilldate DATE);
-- a member's days on a project: written by the installation team save, changed by the roster save
CREATE TABLE pmsteamroster (id INT AUTO_INCREMENT PRIMARY KEY, hdrid INT, memberid INT, teamid INT, projid INT, monthid INT, year INT, fromdate DATE,
  todate DATE, statusid INT, remarks VARCHAR(2000), coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE pmspackinglist (id INT AUTO_INCREMENT PRIMARY KEY, listno VARCHAR(50), listdate DATE, name VARCHAR(200), remarks VARCHAR(2000), coid INT,
  boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pmspackinglistdtl (id INT AUTO_INCREMENT PRIMARY KEY, hdrid INT, machineid INT, partdesc VARCHAR(500), partrefno VARCHAR(100),
  qty DECIMAL(18,3), parttype VARCHAR(100), variablespecification VARCHAR(500));
CREATE TABLE pmsdispatchpackinglist (id INT AUTO_INCREMENT PRIMARY KEY, listno VARCHAR(50), listdate DATE, oaid BIGINT, woid BIGINT, customerid INT,
  plantid INT, coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pmsdispatchpackinglistdtl (id INT AUTO_INCREMENT PRIMARY KEY, hdrid INT, machineid INT, partdesc VARCHAR(500),
  variablespecification VARCHAR(500), partno VARCHAR(100), qty DECIMAL(18,3), packingno VARCHAR(100), packingtypeid INT, packingtype VARCHAR(100),
  dispatchstatus VARCHAR(50), consignmentno VARCHAR(100), vehicleno VARCHAR(50), dispatchdate DATE, remarks VARCHAR(2000));
CREATE TABLE pmstourprogramme (id INT AUTO_INCREMENT PRIMARY KEY, slipno VARCHAR(50), firstemployeeid INT, employeeid INT, employeecode VARCHAR(50),
  dated DATE, phonenumber VARCHAR(50), placetovisit VARCHAR(500), purposetovisit VARCHAR(2000), tourfromdate DATE, tourtodate DATE, tourdays INT,
  accommodationtype VARCHAR(100), foodtype VARCHAR(100), vehiclereqd VARCHAR(10), vehicleno VARCHAR(50), driversname VARCHAR(200),
  drivermobile VARCHAR(50), foodprovided VARCHAR(10), advancerequired DECIMAL(18,2), appliedby INT, authorisedby INT, approvedby INT, coid INT,
  boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pmstourprogrammedtl (id INT AUTO_INCREMENT PRIMARY KEY, hdrid INT, place VARCHAR(500), date DATE, time VARCHAR(20));
CREATE TABLE pmscustmail (id INT AUTO_INCREMENT PRIMARY KEY, projid INT, custid INT, letterid INT, mailto VARCHAR(1000), mailcc VARCHAR(1000),
  tosendon DATE, remarks VARCHAR(2000), senton DATE, reasonfordelay VARCHAR(2000), replyrecdon DATE, statusid INT, coid INT, boid INT, fyid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, content LONGTEXT);
CREATE TABLE pmsreplyhistory (id INT AUTO_INCREMENT PRIMARY KEY, custmailid INT, filename VARCHAR(500), imageinfo VARCHAR(1000), replyrecdon DATETIME,
  remarks VARCHAR(2000), tablename VARCHAR(100), createdby VARCHAR(50), createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

-- the milestones every activity hangs under, the installation teams, the expense heads and the password that opens a saved project
-- for editing: nothing saves them, and the activity, team, expense and edit jobs need them
INSERT INTO pmsmilestone (id, name, orderno) VALUES (1, 'Design', 1), (2, 'Manufacturing', 2), (3, 'Dispatch', 3), (4, 'Installation', 4),
  (5, 'Commissioning', 5);
INSERT INTO pmsteam (id, name, coid, boid) VALUES (1, 'Installation team A', 1, 1), (2, 'Installation team B', 1, 1);
INSERT INTO pmsexpensehead (id, name) VALUES (1, 'Travel'), (2, 'Lodging'), (3, 'Food');
INSERT INTO pmssettings (coid, boid, editpassword) VALUES (1, 1, 'pmsedit');

DELIMITER //

-- ---------- attachments
-- one uploaded file of a project (or of a task, with taskid and monitid); answers its id
CREATE PROCEDURE pr_savepmsattachmentFile(statementtype VARCHAR(20), userid VARCHAR(50), filename VARCHAR(500), ImageInfo VARCHAR(1000),
                                          projid VARCHAR(50), msid VARCHAR(50), remarks VARCHAR(2000), tablename VARCHAR(100), actid VARCHAR(500),
                                          taskid VARCHAR(50), monitid VARCHAR(50))
BEGIN
  INSERT INTO pmsattachment (projid, msid, actid, taskid, monitid, filename, imageinfo, remarks, tablename, createdby)
    VALUES (projid, msid, actid, NULLIF(taskid, ''), NULLIF(monitid, ''), filename, ImageInfo, remarks, tablename, userid);
  SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
END //

-- ---------- look-ups
CREATE PROCEDURE pr_commonapipms(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT m.id, m.name FROM pmsmilestone m ORDER BY m.orderno;
  SELECT a.id, a.name, a.msid, a.days FROM pmsactivity a WHERE a.isactive = 1 AND (IFNULL(coid, 0) = 0 OR a.coid = coid) ORDER BY a.name;
  SELECT t.id, t.name, t.msid, t.actid, t.days, t.dependentid FROM pmstask t WHERE t.isactive = 1 AND (IFNULL(coid, 0) = 0 OR t.coid = coid) ORDER BY t.name;
  SELECT t.id, t.name FROM pmsteam t ORDER BY t.name;
  SELECT e.id, e.empname AS name, e.empno FROM db_masters.employee e WHERE e.isactive = 1 ORDER BY e.empname;
END //

CREATE PROCEDURE pr_commonapiprojects(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT p.id, p.projectname AS name, p.partyid FROM pmsproject p WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.projectname;
  SELECT c.id, c.name FROM db_masters.party c WHERE c.partytype = 'C' AND c.isactive = 1 ORDER BY c.name;
  SELECT t.id, t.templatename AS name FROM pmsprojtemplate t WHERE t.isactive = 1 ORDER BY t.templatename;
  SELECT m.id, m.name FROM pmsmilestone m ORDER BY m.orderno;
  SELECT e.id, e.empname AS name FROM db_masters.employee e WHERE e.isactive = 1 ORDER BY e.empname;
  SELECT x.id, x.name FROM pmsexpensehead x ORDER BY x.name;
END //

CREATE PROCEDURE pr_commonapiprojectallocation(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT c.id, c.name FROM db_masters.party c WHERE c.partytype = 'C' AND c.isactive = 1 ORDER BY c.name;
  SELECT pc.id, pc.partyid, pc.name, pc.mobile, pc.email FROM db_masters.party_contacts pc
    JOIN db_masters.party c ON c.id = pc.partyid AND c.partytype = 'C' WHERE pc.isactive = 1;
  SELECT u.id, IFNULL(u.name, u.username) AS name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.id;
END //

CREATE PROCEDURE pr_commonapiinstallationteamroster(coid INT, boid INT, fyid INT)
BEGIN
  SELECT t.id, t.name FROM pmsteam t ORDER BY t.name;
  SELECT m.id, m.name, m.teamid, m.isteamlead, m.empid FROM pmsteammember m WHERE m.isactive = 1 ORDER BY m.name;
  SELECT p.id, p.projectname AS name, p.projtype FROM pmsproject p WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.projectname;
END //

-- ---------- project allocation
CREATE PROCEDURE pr_checkduplicateproject(partyid BIGINT, oaid BIGINT, projectname VARCHAR(200), projid BIGINT)
BEGIN
  SELECT COUNT(*) AS isexists FROM pmsproject p
   WHERE p.partyid = partyid AND (p.projectname = projectname OR (IFNULL(oaid, 0) <> 0 AND p.oaid = oaid)) AND p.id <> IFNULL(projid, 0);
END //

-- an allocation: a project name given once per customer
CREATE PROCEDURE pr_save_pmsprojectallocation(statementtype VARCHAR(20), userid INT, hdr_proj_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_party INT; DECLARE v_name VARCHAR(200);
  SELECT NULLIF(j.id, ''), NULLIF(j.partyid, ''), NULLIF(TRIM(j.projectname), '') INTO v_id, v_party, v_name
    FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', partyid VARCHAR(20) PATH '$.partyid',
                                                   projectname VARCHAR(200) PATH '$.projectname')) j LIMIT 1;
  IF v_party IS NULL OR v_name IS NULL THEN
    SELECT 0 AS id, 'Customer and project name are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM pmsprojectallocation a WHERE a.partyid = v_party AND a.projectname = v_name AND a.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, 'Project already allocated for this customer' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmsprojectallocation a WHERE a.id = v_id) THEN
    SELECT 0 AS id, 'Allocation not found' AS message;
  ELSE
    REPLACE INTO pmsprojectallocation (id, partyid, projectname, contactpersonid, oaid, oadate, planstartdate, targetdate, projecttype,
                                       projectoperationmode, customerprofile, projecturgency, communicationpreference, projectallocationuserid,
                                       coid, boid, fyid, createdby)
      SELECT IF(statementtype = 'Update', v_id, NULL), v_party, v_name, NULLIF(j.contactpersonid, ''), NULLIF(j.oaid, ''),
             db_general.fn_todate(j.oadate), db_general.fn_todate(j.planstartdate), db_general.fn_todate(j.targetdate), j.projecttype,
             j.projectoperationmode, j.customerprofile, j.projecturgency, j.communicationpreference, NULLIF(j.projectallocationuserid, ''),
             NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''), userid
        FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(contactpersonid VARCHAR(20) PATH '$.contactpersonid', oaid VARCHAR(20) PATH '$.oaid',
               oadate VARCHAR(30) PATH '$.oadate', planstartdate VARCHAR(30) PATH '$.planstartdate', targetdate VARCHAR(30) PATH '$.targetdate',
               projecttype VARCHAR(50) PATH '$.projecttype', projectoperationmode VARCHAR(50) PATH '$.projectoperationmode',
               customerprofile VARCHAR(500) PATH '$.customerprofile', projecturgency VARCHAR(50) PATH '$.projecturgency',
               communicationpreference VARCHAR(50) PATH '$.communicationpreference',
               projectallocationuserid VARCHAR(20) PATH '$.projectallocationuserid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
               fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
    IF statementtype <> 'Update' THEN SET v_id = LAST_INSERT_ID(); END IF;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- the allocations (projid: one of them; dates: plan start between), those of userid when given
CREATE PROCEDURE pr_getprojectallocationlist(coid INT, boid INT, fyid INT, userid INT, projid INT, fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  SELECT a.id, a.partyid, c.name AS customername, a.projectname, a.contactpersonid, pc.name AS contactperson, a.oaid, a.oadate, a.planstartdate,
         a.targetdate, a.projecttype, a.projectoperationmode, a.customerprofile, a.projecturgency, a.communicationpreference,
         a.projectallocationuserid, IFNULL(u.name, u.username) AS allocatedto, a.coid, a.boid, a.fyid, a.createdby, a.createdon
    FROM pmsprojectallocation a LEFT JOIN db_masters.party c ON c.id = a.partyid LEFT JOIN db_masters.party_contacts pc ON pc.id = a.contactpersonid
    LEFT JOIN db_general.users u ON u.id = a.projectallocationuserid
   WHERE (IFNULL(coid, 0) = 0 OR a.coid = coid) AND (IFNULL(projid, 0) = 0 OR a.id = projid)
     AND (IFNULL(userid, 0) = 0 OR a.projectallocationuserid = userid OR a.createdby = userid)
     AND (db_general.fn_todate(fromdate) IS NULL OR a.planstartdate >= db_general.fn_todate(fromdate))
     AND (db_general.fn_todate(todate) IS NULL OR a.planstartdate <= db_general.fn_todate(todate))
   ORDER BY a.id DESC;
END //

-- ---------- project templates
CREATE PROCEDURE pr_getpmsprojecttemplatelist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                              search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.id, t.templatename, (SELECT COUNT(*) FROM pmsprojtemplatedtl d WHERE d.templateid = t.id) AS linecount, t.isactive,
         t.createdby, t.createdon
    FROM pmsprojtemplate t
   WHERE (IFNULL(coid, 0) = 0 OR t.coid = coid) AND (IFNULL(search, '') = '' OR t.templatename LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'templatename', t.templatename, LPAD(t.id, 10, '0')), NULL) DESC,
            IF(sort = 'templatename', t.templatename, LPAD(t.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getpmsprojecttemplatedata(coid INT, boid INT, projtempid BIGINT)
BEGIN
  SELECT t.id, t.templatename, t.coid, t.boid, t.fyid, t.isactive FROM pmsprojtemplate t WHERE t.id = projtempid;
  SELECT d.id, d.templateid, d.msid, m.name AS milestone, d.actid, a.name AS activity, d.taskid, k.name AS task
    FROM pmsprojtemplatedtl d LEFT JOIN pmsmilestone m ON m.id = d.msid LEFT JOIN pmsactivity a ON a.id = d.actid LEFT JOIN pmstask k ON k.id = d.taskid
   WHERE d.templateid = projtempid ORDER BY d.id;
END //

-- a template: its name (the rows' templatename, the id of the first row on Update) and one line a row
CREATE PROCEDURE pr_save_pmsprojtemplate(statementtype VARCHAR(20), userid INT, projtemplate_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_name VARCHAR(200);
  SELECT NULLIF(j.id, ''), NULLIF(TRIM(j.templatename), '') INTO v_id, v_name
    FROM JSON_TABLE(projtemplate_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', templatename VARCHAR(200) PATH '$.templatename')) j LIMIT 1;
  IF v_name IS NULL THEN
    SELECT 0 AS id, 'Template name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM pmsprojtemplate t WHERE t.templatename = v_name AND t.id <> IF(statementtype = 'Update', IFNULL(v_id, 0), 0)) THEN
    SELECT 0 AS id, 'Template already exists' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmsprojtemplate t WHERE t.id = v_id) THEN
    SELECT 0 AS id, 'Template not found' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      UPDATE pmsprojtemplate t SET t.templatename = v_name, t.modifiedby = userid, t.modifiedon = NOW() WHERE t.id = v_id;
      DELETE d FROM pmsprojtemplatedtl d WHERE d.templateid = v_id;
    ELSE
      INSERT INTO pmsprojtemplate (templatename, coid, boid, fyid, createdby)
        SELECT v_name, NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''), userid
          FROM JSON_TABLE(projtemplate_tvp, '$[*]' COLUMNS(coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
                                                             fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
      SET v_id = LAST_INSERT_ID();
    END IF;
    INSERT INTO pmsprojtemplatedtl (templateid, msid, actid, taskid)
      SELECT v_id, NULLIF(j.msid, ''), NULLIF(j.actid, ''), NULLIF(j.taskid, '')
        FROM JSON_TABLE(projtemplate_tvp, '$[*]' COLUMNS(msid VARCHAR(20) PATH '$.msid', actid VARCHAR(20) PATH '$.actid',
                                                           taskid VARCHAR(20) PATH '$.taskid')) j;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- ---------- project plan and monitoring
CREATE PROCEDURE pr_getpmsprojectlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), statusid VARCHAR(20),
                                      search VARCHAR(200), userid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.projectname, p.partyid, c.name AS customername, p.oaid, p.statusid, p.planstartdate, p.targetdate,
         p.rescheduledate, p.projtemplateid, p.projtype, p.msid, m.name AS milestone, p.createdby, p.createdon
    FROM pmsproject p LEFT JOIN db_masters.party c ON c.id = p.partyid LEFT JOIN pmsmilestone m ON m.id = p.msid
   WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) AND (IFNULL(statusid, '') = '' OR p.statusid = statusid)
     AND (IFNULL(userid, 0) = 0 OR p.createdby = userid)
     AND (IFNULL(search, '') = '' OR p.projectname LIKE CONCAT('%', search, '%') OR c.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'projectname', p.projectname, LPAD(p.id, 10, '0')), NULL) DESC,
            IF(sort = 'projectname', p.projectname, LPAD(p.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- the project, its milestone remarks, activities, tasks, monitoring rows, follow-ups, reschedules and attachments
CREATE PROCEDURE pr_getpmsprojectdata(coid INT, boid INT, projid BIGINT)
BEGIN
  SELECT p.id, p.projectname, p.partyid, c.name AS customername, p.oaid, p.statusid, p.planstartdate, p.targetdate, p.rescheduledate,
         p.projtemplateid, p.projtype, p.msid, p.coid, p.boid, p.fyid, p.createdby, p.createdon, p.modifiedby, p.modifiedon
    FROM pmsproject p LEFT JOIN db_masters.party c ON c.id = p.partyid WHERE p.id = projid;
  SELECT r.id, r.projid, r.msid, r.remarks FROM pmsprojectmsremarks r WHERE r.projid = projid ORDER BY r.id;
  SELECT d.id, d.projid, d.msid, d.actname, d.planstartdate, d.targetdate, d.actualstartdate, d.actualenddate, d.commdelay, d.responsibilityid,
         d.origactid, d.activitydays FROM pmsprojectactivity d WHERE d.projid = projid ORDER BY d.id;
  SELECT t.id, t.projid, t.msid, t.actid, t.taskname, t.plannedstartdate, t.targetdate, t.actualstartdate, t.actualenddate, t.responsibleid,
         t.dutyofid, t.taskdelay, t.reasongrpid, t.reasonid, t.toinformid, t.taskdays, t.remarks, t.origtaskid, t.createdby, t.createdon
    FROM pmsprojecttask t WHERE t.projid = projid ORDER BY t.id;
  SELECT k.* FROM pmsprojecttaskdtl k WHERE k.projid = projid ORDER BY k.id;
  SELECT f.id, f.projid, f.msid, f.actid, f.priorityid, f.followupdate, f.actionreq, f.actiontaken, f.actionby, f.statusid, f.nextfollowupdate,
         f.createdby, f.createdon FROM pmsprojectfollowup f WHERE f.projid = projid ORDER BY f.id;
  SELECT s.id, s.projid, s.msid, s.actid, s.rescheduledate, s.remarks FROM pmsprojectreschedule s WHERE s.projid = projid ORDER BY s.id;
  SELECT a.id, a.projid, a.msid, a.actid, a.taskid, a.monitid, a.filename, a.imageinfo, a.remarks, a.tablename, a.createdby, a.createdon
    FROM pmsattachment a WHERE a.projid = CAST(projid AS CHAR) ORDER BY a.id;
END //

-- a project plan: the header (a name given once per customer) and, replaced on Update, its milestone remarks, activities, tasks,
-- monitoring rows, follow-ups and reschedules (an updated task keeps its id, which its monitoring rows name); the latest reschedule
-- date becomes the project's
CREATE PROCEDURE pr_save_pmsprojectdata(statementtype VARCHAR(20), userid INT, hdr_proj_tvp LONGTEXT, msremarks_proj_tvp LONGTEXT,
                                        dtl_proj_tvp LONGTEXT, task_proj_tvp LONGTEXT, taskdtl_proj_tvp LONGTEXT, followup_proj_tvp LONGTEXT,
                                        reschedule_proj_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_party INT; DECLARE v_name VARCHAR(200);
  SELECT NULLIF(j.id, ''), NULLIF(j.partyid, ''), NULLIF(TRIM(j.projectname), '') INTO v_id, v_party, v_name
    FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', partyid VARCHAR(20) PATH '$.partyid',
                                                   projectname VARCHAR(200) PATH '$.projectname')) j LIMIT 1;
  IF v_name IS NULL THEN
    SELECT 0 AS id, 'Project name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM pmsproject p WHERE p.partyid <=> v_party AND p.projectname = v_name
                                             AND p.id <> IF(statementtype = 'Update', IFNULL(v_id, 0), 0)) THEN
    SELECT 0 AS id, 'Project already exists for this customer' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmsproject p WHERE p.id = v_id) THEN
    SELECT 0 AS id, 'Project not found' AS message;
  ELSE
    REPLACE INTO pmsproject (id, projectname, partyid, oaid, statusid, planstartdate, targetdate, rescheduledate, projtemplateid, projtype, msid,
                             coid, boid, fyid, createdby, createdon, modifiedby, modifiedon)
      SELECT IF(statementtype = 'Update', v_id, NULL), v_name, v_party, NULLIF(j.oaid, ''), NULLIF(j.statusid, ''),
             db_general.fn_todate(j.planstartdate), db_general.fn_todate(j.targetdate), db_general.fn_todate(j.rescheduledate),
             NULLIF(j.projtemplateid, ''), j.projtype, NULLIF(j.msid, ''), NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''),
             IF(statementtype = 'Update', NULLIF(j.createdby, ''), userid), IF(statementtype = 'Update', NULLIF(j.createdon, ''), NOW()),
             IF(statementtype = 'Update', userid, NULL), IF(statementtype = 'Update', NOW(), NULL)
        FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(oaid VARCHAR(20) PATH '$.oaid', statusid VARCHAR(20) PATH '$.statusid',
               planstartdate VARCHAR(30) PATH '$.planstartdate', targetdate VARCHAR(30) PATH '$.targetdate',
               rescheduledate VARCHAR(30) PATH '$.rescheduledate', projtemplateid VARCHAR(20) PATH '$.projtemplateid',
               projtype VARCHAR(20) PATH '$.projtype', msid VARCHAR(20) PATH '$.msid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
               fyid VARCHAR(20) PATH '$.fyid', createdby VARCHAR(20) PATH '$.createdby', createdon VARCHAR(30) PATH '$.createdon')) j LIMIT 1;
    IF statementtype <> 'Update' THEN SET v_id = LAST_INSERT_ID(); END IF;
    DELETE r FROM pmsprojectmsremarks r WHERE r.projid = v_id;
    DELETE d FROM pmsprojectactivity d WHERE d.projid = v_id;
    DELETE t FROM pmsprojecttask t WHERE t.projid = v_id;
    DELETE k FROM pmsprojecttaskdtl k WHERE k.projid = v_id;
    DELETE f FROM pmsprojectfollowup f WHERE f.projid = v_id;
    DELETE s FROM pmsprojectreschedule s WHERE s.projid = v_id;
    INSERT INTO pmsprojectmsremarks (projid, msid, remarks)
      SELECT v_id, NULLIF(j.msid, ''), j.remarks
        FROM JSON_TABLE(IFNULL(msremarks_proj_tvp, '[]'), '$[*]' COLUMNS(msid VARCHAR(20) PATH '$.msid', remarks VARCHAR(2000) PATH '$.remarks')) j;
    INSERT INTO pmsprojectactivity (projid, msid, actname, planstartdate, targetdate, actualstartdate, actualenddate, commdelay, responsibilityid,
                                    origactid, activitydays)
      SELECT v_id, NULLIF(j.msid, ''), j.actname, db_general.fn_todate(j.planstartdate), db_general.fn_todate(j.targetdate),
             db_general.fn_todate(j.actualstartdate), db_general.fn_todate(j.actualenddate), j.commdelay, NULLIF(j.responsibilityid, ''),
             NULLIF(j.origactid, ''), NULLIF(j.activitydays, '')
        FROM JSON_TABLE(IFNULL(dtl_proj_tvp, '[]'), '$[*]' COLUMNS(msid VARCHAR(20) PATH '$.msid', actname VARCHAR(200) PATH '$.actname',
               planstartdate VARCHAR(30) PATH '$.planstartdate', targetdate VARCHAR(30) PATH '$.targetdate',
               actualstartdate VARCHAR(30) PATH '$.actualstartdate', actualenddate VARCHAR(30) PATH '$.actualenddate',
               commdelay VARCHAR(500) PATH '$.commdelay', responsibilityid VARCHAR(20) PATH '$.responsibilityid',
               origactid VARCHAR(20) PATH '$.origactid', activitydays VARCHAR(20) PATH '$.activitydays')) j;
    INSERT INTO pmsprojecttask (id, projid, msid, actid, taskname, plannedstartdate, targetdate, actualstartdate, actualenddate, responsibleid, dutyofid,
                                taskdelay, reasongrpid, reasonid, toinformid, taskdays, remarks, origtaskid, createdby)
      SELECT IF(statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmsprojecttask x WHERE x.id = CAST(NULLIF(j.id, '') AS UNSIGNED)),
                CAST(NULLIF(j.id, '') AS UNSIGNED), NULL), v_id, NULLIF(j.msid, ''), NULLIF(j.actid, ''), j.taskname, db_general.fn_todate(j.plannedstartdate), db_general.fn_todate(j.targetdate),
             db_general.fn_todate(j.actualstartdate), db_general.fn_todate(j.actualenddate), NULLIF(j.responsibleid, ''), NULLIF(j.dutyofid, ''),
             j.taskdelay, NULLIF(j.reasongrpid, ''), NULLIF(j.reasonid, ''), NULLIF(j.toinformid, ''), NULLIF(j.taskdays, ''), j.remarks,
             NULLIF(j.origtaskid, ''), userid
        FROM JSON_TABLE(IFNULL(task_proj_tvp, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', msid VARCHAR(20) PATH '$.msid', actid VARCHAR(20) PATH '$.actid',
               taskname VARCHAR(200) PATH '$.taskname', plannedstartdate VARCHAR(30) PATH '$.plannedstartdate',
               targetdate VARCHAR(30) PATH '$.targetdate', actualstartdate VARCHAR(30) PATH '$.actualstartdate',
               actualenddate VARCHAR(30) PATH '$.actualenddate', responsibleid VARCHAR(20) PATH '$.responsibleid',
               dutyofid VARCHAR(20) PATH '$.dutyofid', taskdelay VARCHAR(500) PATH '$.taskdelay', reasongrpid VARCHAR(20) PATH '$.reasongrpid',
               reasonid VARCHAR(20) PATH '$.reasonid', toinformid VARCHAR(20) PATH '$.toinformid', taskdays VARCHAR(20) PATH '$.taskdays',
               remarks VARCHAR(2000) PATH '$.remarks', origtaskid VARCHAR(20) PATH '$.origtaskid')) j;
    INSERT INTO pmsprojecttaskdtl (projid, msid, actid, taskid, taskdate, photorecd, photorecdondate, photosentondate, donepercent, dtlworkdone,
                                   feedbacktoteam, problemfacedbyteam, remarks, discipline, workefficiency, safteyequipused, complaintid, rootprobid,
                                   sectionid, deptid, mailedondate, permanentimplid, ensureremarks, rootproblmremarks, actiontakenremarks, createdby)
      SELECT v_id, NULLIF(j.msid, ''), NULLIF(j.actid, ''), NULLIF(j.taskid, ''), db_general.fn_todate(j.taskdate), j.photorecd IN ('1', 'true'),
             db_general.fn_todate(j.photorecdondate), db_general.fn_todate(j.photosentondate), NULLIF(j.donepercent, ''), j.dtlworkdone,
             j.feedbacktoteam, j.problemfacedbyteam, j.remarks, j.discipline, j.workefficiency, j.safteyequipused, NULLIF(j.complaintid, ''),
             NULLIF(j.rootprobid, ''), NULLIF(j.sectionid, ''), NULLIF(j.deptid, ''), db_general.fn_todate(j.mailedondate),
             NULLIF(j.permanentimplid, ''), j.ensureremarks, j.rootproblmremarks, j.actiontakenremarks, userid
        FROM JSON_TABLE(IFNULL(taskdtl_proj_tvp, '[]'), '$[*]' COLUMNS(msid VARCHAR(20) PATH '$.msid', actid VARCHAR(20) PATH '$.actid',
               taskid VARCHAR(20) PATH '$.taskid', taskdate VARCHAR(30) PATH '$.taskdate', photorecd VARCHAR(10) PATH '$.photorecd',
               photorecdondate VARCHAR(30) PATH '$.photorecdondate', photosentondate VARCHAR(30) PATH '$.photosentondate',
               donepercent VARCHAR(20) PATH '$.donepercent', dtlworkdone VARCHAR(2000) PATH '$.dtlworkdone',
               feedbacktoteam VARCHAR(2000) PATH '$.feedbacktoteam', problemfacedbyteam VARCHAR(2000) PATH '$.problemfacedbyteam',
               remarks VARCHAR(2000) PATH '$.remarks', discipline VARCHAR(100) PATH '$.discipline', workefficiency VARCHAR(100) PATH '$.workefficiency',
               safteyequipused VARCHAR(100) PATH '$.safteyequipused', complaintid VARCHAR(20) PATH '$.complaintid',
               rootprobid VARCHAR(20) PATH '$.rootprobid', sectionid VARCHAR(20) PATH '$.sectionid', deptid VARCHAR(20) PATH '$.deptid',
               mailedondate VARCHAR(30) PATH '$.mailedondate', permanentimplid VARCHAR(20) PATH '$.permanentimplid',
               ensureremarks VARCHAR(2000) PATH '$.ensureremarks', rootproblmremarks VARCHAR(2000) PATH '$.rootproblmremarks',
               actiontakenremarks VARCHAR(2000) PATH '$.actiontakenremarks')) j;
    INSERT INTO pmsprojectfollowup (projid, msid, actid, priorityid, followupdate, actionreq, actiontaken, actionby, statusid, nextfollowupdate, createdby)
      SELECT v_id, NULLIF(j.msid, ''), NULLIF(j.actid, ''), NULLIF(j.priorityid, ''), db_general.fn_todate(j.followupdate), j.actionreq,
             j.actiontaken, NULLIF(j.actionby, ''), NULLIF(j.statusid, ''), db_general.fn_todate(j.nextfollowupdate), userid
        FROM JSON_TABLE(IFNULL(followup_proj_tvp, '[]'), '$[*]' COLUMNS(msid VARCHAR(20) PATH '$.msid', actid VARCHAR(20) PATH '$.actid',
               priorityid VARCHAR(20) PATH '$.priorityid', followupdate VARCHAR(30) PATH '$.followupdate', actionreq VARCHAR(2000) PATH '$.actionreq',
               actiontaken VARCHAR(2000) PATH '$.actiontaken', actionby VARCHAR(20) PATH '$.actionby', statusid VARCHAR(20) PATH '$.statusid',
               nextfollowupdate VARCHAR(30) PATH '$.nextfollowupdate')) j;
    INSERT INTO pmsprojectreschedule (projid, msid, actid, rescheduledate, remarks)
      SELECT v_id, NULLIF(j.msid, ''), NULLIF(j.actid, ''), db_general.fn_todate(j.rescheduledate), j.remarks
        FROM JSON_TABLE(IFNULL(reschedule_proj_tvp, '[]'), '$[*]' COLUMNS(msid VARCHAR(20) PATH '$.msid', actid VARCHAR(20) PATH '$.actid',
               rescheduledate VARCHAR(30) PATH '$.rescheduledate', remarks VARCHAR(2000) PATH '$.remarks')) j;
    UPDATE pmsproject p SET p.rescheduledate = (SELECT MAX(s.rescheduledate) FROM pmsprojectreschedule s WHERE s.projid = v_id)
     WHERE p.id = v_id AND EXISTS (SELECT 1 FROM pmsprojectreschedule s WHERE s.projid = v_id);
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- the project's milestones, activities (msid) and tasks (actid): id, name and parent first, for the tree
CREATE PROCEDURE pr_getactivitytreelist(coid INT, boid INT, fyid INT, projid BIGINT)
BEGIN
  SELECT m.id, m.name FROM pmsmilestone m WHERE EXISTS (SELECT 1 FROM pmsprojectactivity d WHERE d.projid = projid AND d.msid = m.id) ORDER BY m.orderno;
  SELECT IFNULL(d.origactid, d.id) AS id, d.actname AS name, d.msid FROM pmsprojectactivity d WHERE d.projid = projid ORDER BY d.id;
  SELECT t.id, t.taskname AS name, t.actid FROM pmsprojecttask t WHERE t.projid = projid ORDER BY t.id;
END //

-- a page of a project's tasks (by milestone, activity, search), with their latest progress, then the total count
CREATE PROCEDURE pr_getpmsgridviewlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), projid INT, msid INT,
                                       actid INT, search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.id, t.projid, p.projectname, t.msid, m.name AS milestone, t.actid, t.taskname, t.plannedstartdate, t.targetdate,
         t.actualstartdate, t.actualenddate, t.responsibleid, e.empname AS responsible, t.taskdays, t.remarks,
         (SELECT MAX(k.donepercent) FROM pmsprojecttaskdtl k WHERE k.projid = t.projid AND k.taskid = t.id) AS donepercent
    FROM pmsprojecttask t JOIN pmsproject p ON p.id = t.projid LEFT JOIN pmsmilestone m ON m.id = t.msid
    LEFT JOIN db_masters.employee e ON e.id = t.responsibleid
   WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) AND (IFNULL(projid, 0) = 0 OR t.projid = projid) AND (IFNULL(msid, 0) = 0 OR t.msid = msid)
     AND (IFNULL(actid, 0) = 0 OR t.actid = actid) AND (IFNULL(search, '') = '' OR t.taskname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'taskname', t.taskname, LPAD(t.id, 10, '0')), NULL) DESC,
            IF(sort = 'taskname', t.taskname, LPAD(t.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- the company's password that opens a saved project for editing: isvalid 1 or 0
CREATE PROCEDURE pr_verifyeditprojpswd(coid INT, boid INT, pswd VARCHAR(100))
BEGIN
  SELECT COUNT(*) AS isvalid FROM pmssettings s WHERE s.coid = coid AND s.boid = boid AND s.editpassword = pswd;
END //

-- ---------- masters: activities, tasks, team members (one row each; a name once per milestone, activity or team)
CREATE PROCEDURE pr_getpmsactivitymasterlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                             milestoneid INT, search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS a.id, a.msid, m.name AS milestone, a.name, a.days, a.coid, a.boid, a.isactive, a.createdby, a.createdon
    FROM pmsactivity a LEFT JOIN pmsmilestone m ON m.id = a.msid
   WHERE (IFNULL(coid, 0) = 0 OR a.coid = coid) AND (IFNULL(milestoneid, 0) = 0 OR a.msid = milestoneid)
     AND (IFNULL(search, '') = '' OR a.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', a.name, LPAD(a.id, 10, '0')), NULL) DESC, IF(sort = 'name', a.name, LPAD(a.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_savepmsactivitymasterdata(statementtype VARCHAR(20), userid INT, hdr_proj_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_ms INT; DECLARE v_name VARCHAR(200);
  SELECT NULLIF(j.id, ''), NULLIF(j.msid, ''), NULLIF(TRIM(j.name), '') INTO v_id, v_ms, v_name
    FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', msid VARCHAR(20) PATH '$.msid', name VARCHAR(200) PATH '$.name')) j LIMIT 1;
  IF v_name IS NULL OR v_ms IS NULL THEN
    SELECT 0 AS id, 'Milestone and activity name are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM pmsactivity a WHERE a.msid = v_ms AND a.name = v_name AND a.id <> IF(statementtype = 'Update', IFNULL(v_id, 0), 0)) THEN
    SELECT 0 AS id, 'Activity already exists' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmsactivity a WHERE a.id = v_id) THEN
    SELECT 0 AS id, 'Activity not found' AS message;
  ELSE
    REPLACE INTO pmsactivity (id, msid, name, days, coid, boid, isactive, createdby, modifiedby, modifiedon)
      SELECT IF(statementtype = 'Update', v_id, NULL), v_ms, v_name, NULLIF(j.days, ''), NULLIF(j.coid, ''), NULLIF(j.boid, ''),
             IFNULL(j.isactive, '1') IN ('1', 'true'), userid, IF(statementtype = 'Update', userid, NULL), IF(statementtype = 'Update', NOW(), NULL)
        FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(days VARCHAR(20) PATH '$.days', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
                                                       isactive VARCHAR(10) PATH '$.isactive')) j LIMIT 1;
    IF statementtype <> 'Update' THEN SET v_id = LAST_INSERT_ID(); END IF;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

CREATE PROCEDURE pr_getpmstaskmasterlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                         milestoneid INT, activityid INT, search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.id, t.msid, m.name AS milestone, t.actid, a.name AS activity, t.name, t.days, t.dependentid, d.name AS dependenton,
         t.coid, t.boid, t.isactive, t.createdby, t.createdon
    FROM pmstask t LEFT JOIN pmsmilestone m ON m.id = t.msid LEFT JOIN pmsactivity a ON a.id = t.actid LEFT JOIN pmstask d ON d.id = t.dependentid
   WHERE (IFNULL(coid, 0) = 0 OR t.coid = coid) AND (IFNULL(milestoneid, 0) = 0 OR t.msid = milestoneid)
     AND (IFNULL(activityid, 0) = 0 OR t.actid = activityid) AND (IFNULL(search, '') = '' OR t.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', t.name, LPAD(t.id, 10, '0')), NULL) DESC, IF(sort = 'name', t.name, LPAD(t.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_savepmstaskmasterdata(statementtype VARCHAR(20), userid INT, hdr_proj_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_act INT; DECLARE v_name VARCHAR(200);
  SELECT NULLIF(j.id, ''), NULLIF(j.actid, ''), NULLIF(TRIM(j.name), '') INTO v_id, v_act, v_name
    FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', actid VARCHAR(20) PATH '$.actid', name VARCHAR(200) PATH '$.name')) j LIMIT 1;
  IF v_name IS NULL OR v_act IS NULL THEN
    SELECT 0 AS id, 'Activity and task name are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM pmstask t WHERE t.actid = v_act AND t.name = v_name AND t.id <> IF(statementtype = 'Update', IFNULL(v_id, 0), 0)) THEN
    SELECT 0 AS id, 'Task already exists' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmstask t WHERE t.id = v_id) THEN
    SELECT 0 AS id, 'Task not found' AS message;
  ELSE
    REPLACE INTO pmstask (id, msid, actid, name, days, dependentid, coid, boid, isactive, createdby, modifiedby, modifiedon)
      SELECT IF(statementtype = 'Update', v_id, NULL), NULLIF(j.msid, ''), v_act, v_name, NULLIF(j.days, ''), NULLIF(j.dependentid, ''),
             NULLIF(j.coid, ''), NULLIF(j.boid, ''), IFNULL(j.isactive, '1') IN ('1', 'true'), userid, IF(statementtype = 'Update', userid, NULL),
             IF(statementtype = 'Update', NOW(), NULL)
        FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(msid VARCHAR(20) PATH '$.msid', days VARCHAR(20) PATH '$.days',
               dependentid VARCHAR(20) PATH '$.dependentid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
               isactive VARCHAR(10) PATH '$.isactive')) j LIMIT 1;
    IF statementtype <> 'Update' THEN SET v_id = LAST_INSERT_ID(); END IF;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

CREATE PROCEDURE pr_getpmsteamdetailmasterlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), teamid INT,
                                               search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS m.id, m.name, m.teamid, t.name AS teamname, m.isteamlead, m.membercode, m.empid, m.empcode, m.coid, m.boid, m.isactive,
         m.createdby, m.createdon
    FROM pmsteammember m LEFT JOIN pmsteam t ON t.id = m.teamid
   WHERE (IFNULL(coid, 0) = 0 OR m.coid = coid) AND (IFNULL(teamid, 0) = 0 OR m.teamid = teamid)
     AND (IFNULL(search, '') = '' OR m.name LIKE CONCAT('%', search, '%') OR m.membercode LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', m.name, LPAD(m.id, 10, '0')), NULL) DESC, IF(sort = 'name', m.name, LPAD(m.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_savepmsteamdetailmasterdata(statementtype VARCHAR(20), userid INT, hdr_proj_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_team INT; DECLARE v_name VARCHAR(200);
  SELECT NULLIF(j.id, ''), NULLIF(j.teamid, ''), NULLIF(TRIM(j.name), '') INTO v_id, v_team, v_name
    FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', teamid VARCHAR(20) PATH '$.teamid', name VARCHAR(200) PATH '$.name')) j LIMIT 1;
  IF v_name IS NULL OR v_team IS NULL THEN
    SELECT 0 AS id, 'Team and member name are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM pmsteammember m WHERE m.teamid = v_team AND m.name = v_name AND m.id <> IF(statementtype = 'Update', IFNULL(v_id, 0), 0)) THEN
    SELECT 0 AS id, 'Member already in this team' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmsteammember m WHERE m.id = v_id) THEN
    SELECT 0 AS id, 'Member not found' AS message;
  ELSE
    REPLACE INTO pmsteammember (id, name, teamid, isteamlead, membercode, empid, empcode, coid, boid, isactive, createdby, modifiedby, modifiedon)
      SELECT IF(statementtype = 'Update', v_id, NULL), v_name, v_team, j.isteamlead IN ('1', 'true'), j.membercode, NULLIF(j.empid, ''), j.empcode,
             NULLIF(j.coid, ''), NULLIF(j.boid, ''), IFNULL(j.isactive, '1') IN ('1', 'true'), userid, IF(statementtype = 'Update', userid, NULL),
             IF(statementtype = 'Update', NOW(), NULL)
        FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(isteamlead VARCHAR(10) PATH '$.isteamlead', membercode VARCHAR(50) PATH '$.membercode',
               empid VARCHAR(20) PATH '$.empid', empcode VARCHAR(50) PATH '$.empcode', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
               isactive VARCHAR(10) PATH '$.isactive')) j LIMIT 1;
    IF statementtype <> 'Update' THEN SET v_id = LAST_INSERT_ID(); END IF;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- ---------- project expenses: the rows replace the project's
CREATE PROCEDURE pr_getpmsprojectexpensedata(coid INT, boid INT, projid BIGINT)
BEGIN
  SELECT x.id, x.projid, x.expid, h.name AS expense, x.expamt, x.expdate, x.approvedbyid, e.empname AS approvedby, x.remarks, x.createdby, x.createdon
    FROM pmsprojectexpense x LEFT JOIN pmsexpensehead h ON h.id = x.expid LEFT JOIN db_masters.employee e ON e.id = x.approvedbyid
   WHERE x.projid = projid ORDER BY x.id;
  SELECT SUM(x.expamt) AS totalamt FROM pmsprojectexpense x WHERE x.projid = projid;
END //

CREATE PROCEDURE pr_save_pmsprojectexpense(statementtype VARCHAR(20), userid INT, dtl_projexpense_tvp LONGTEXT)
BEGIN
  DECLARE v_proj INT;
  SELECT NULLIF(j.projid, '') INTO v_proj FROM JSON_TABLE(dtl_projexpense_tvp, '$[*]' COLUMNS(projid VARCHAR(20) PATH '$.projid')) j LIMIT 1;
  IF NOT EXISTS (SELECT 1 FROM pmsproject p WHERE p.id = v_proj) THEN
    SELECT 0 AS id, 'Project not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM JSON_TABLE(dtl_projexpense_tvp, '$[*]' COLUMNS(expid VARCHAR(20) PATH '$.expid', expamt VARCHAR(20) PATH '$.expamt')) j
                  WHERE IFNULL(j.expid, '') = '' OR IFNULL(j.expamt, '') = '') THEN
    SELECT 0 AS id, 'Expense and amount are required' AS message;
  ELSE
    DELETE x FROM pmsprojectexpense x WHERE x.projid = v_proj;
    INSERT INTO pmsprojectexpense (projid, expid, expamt, expdate, approvedbyid, remarks, createdby)
      SELECT v_proj, j.expid, j.expamt, db_general.fn_todate(j.expdate), NULLIF(j.approvedbyid, ''), j.remarks, userid
        FROM JSON_TABLE(dtl_projexpense_tvp, '$[*]' COLUMNS(expid VARCHAR(20) PATH '$.expid', expamt VARCHAR(20) PATH '$.expamt',
               expdate VARCHAR(30) PATH '$.expdate', approvedbyid VARCHAR(20) PATH '$.approvedbyid', remarks VARCHAR(2000) PATH '$.remarks')) j;
    SELECT v_proj AS id, 'Saved successfully' AS message;
  END IF;
END //

-- ---------- installation team and team roster
CREATE PROCEDURE pr_getpmsprojectinstallationteamdata(coid INT, boid INT, projid BIGINT)
BEGIN
  SELECT h.id, h.projid, h.teamid, t.name AS teamname, h.fromdate, h.todate, h.remarks, h.coid, h.boid, h.createdby, h.createdon
    FROM pmsinstallteam h LEFT JOIN pmsteam t ON t.id = h.teamid WHERE h.projid = projid ORDER BY h.id;
  SELECT d.id, d.hdrid, d.memberid, d.teammembername, d.ismemberselected, d.fromdate, d.todate, d.remarks, d.advreqd, d.advgiven, d.tabillamt, d.tabilldate
    FROM pmsinstallteamdtl d JOIN pmsinstallteam h ON h.id = d.hdrid WHERE h.projid = projid ORDER BY d.id;
  SELECT r.id, r.memberid, m.name AS membername, r.teamid, r.projid, r.fromdate, r.todate, r.statusid, r.remarks
    FROM pmsteamroster r LEFT JOIN pmsteammember m ON m.id = r.memberid WHERE r.projid = projid ORDER BY r.id;
END //

-- a project's team: the header, its members and their roster days (replaced on Update)
CREATE PROCEDURE pr_save_pmsprojectinstallationteam(statementtype VARCHAR(20), userid INT, hdr_projinstallteam_tvp LONGTEXT,
                                                    dtl_projinstallteam_tvp LONGTEXT, roster_projinstallteam_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_proj INT; DECLARE v_team INT;
  SELECT NULLIF(j.id, ''), NULLIF(j.projid, ''), NULLIF(j.teamid, '') INTO v_id, v_proj, v_team
    FROM JSON_TABLE(hdr_projinstallteam_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', projid VARCHAR(20) PATH '$.projid',
                                                              teamid VARCHAR(20) PATH '$.teamid')) j LIMIT 1;
  IF NOT EXISTS (SELECT 1 FROM pmsproject p WHERE p.id = v_proj) OR v_team IS NULL THEN
    SELECT 0 AS id, 'Project and team are required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmsinstallteam h WHERE h.id = v_id) THEN
    SELECT 0 AS id, 'Installation team not found' AS message;
  ELSE
    REPLACE INTO pmsinstallteam (id, projid, teamid, fromdate, todate, remarks, coid, boid, createdby, modifiedby, modifiedon)
      SELECT IF(statementtype = 'Update', v_id, NULL), v_proj, v_team, db_general.fn_todate(j.fromdate), db_general.fn_todate(j.todate), j.remarks,
             NULLIF(j.coid, ''), NULLIF(j.boid, ''), userid, IF(statementtype = 'Update', userid, NULL), IF(statementtype = 'Update', NOW(), NULL)
        FROM JSON_TABLE(hdr_projinstallteam_tvp, '$[*]' COLUMNS(fromdate VARCHAR(30) PATH '$.fromdate', todate VARCHAR(30) PATH '$.todate',
               remarks VARCHAR(2000) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j LIMIT 1;
    IF statementtype <> 'Update' THEN SET v_id = LAST_INSERT_ID(); END IF;
    DELETE d FROM pmsinstallteamdtl d WHERE d.hdrid = v_id;
    DELETE r FROM pmsteamroster r WHERE r.hdrid = v_id;
    INSERT INTO pmsinstallteamdtl (hdrid, memberid, teammembername, ismemberselected, fromdate, todate, remarks, advreqd, advgiven, tabillamt, tabilldate)
      SELECT v_id, NULLIF(j.memberid, ''), j.teammembername, j.ismemberselected IN ('1', 'true'), db_general.fn_todate(j.fromdate),
             db_general.fn_todate(j.todate), j.remarks, NULLIF(j.advreqd, ''), NULLIF(j.advgiven, ''), NULLIF(j.tabillamt, ''),
             db_general.fn_todate(j.tabilldate)
        FROM JSON_TABLE(IFNULL(dtl_projinstallteam_tvp, '[]'), '$[*]' COLUMNS(memberid VARCHAR(20) PATH '$.memberid',
               teammembername VARCHAR(200) PATH '$.teammembername', ismemberselected VARCHAR(10) PATH '$.ismemberselected',
               fromdate VARCHAR(30) PATH '$.fromdate', todate VARCHAR(30) PATH '$.todate', remarks VARCHAR(2000) PATH '$.remarks',
               advreqd VARCHAR(20) PATH '$.advreqd', advgiven VARCHAR(20) PATH '$.advgiven', tabillamt VARCHAR(20) PATH '$.tabillamt',
               tabilldate VARCHAR(30) PATH '$.tabilldate')) j;
    INSERT INTO pmsteamroster (hdrid, memberid, teamid, projid, monthid, year, fromdate, todate, statusid, coid, boid, createdby)
      SELECT v_id, NULLIF(j.memberid, ''), IFNULL(NULLIF(j.teamid, ''), v_team), IFNULL(NULLIF(j.projid, ''), v_proj),
             MONTH(db_general.fn_todate(j.fromdate)), YEAR(db_general.fn_todate(j.fromdate)), db_general.fn_todate(j.fromdate),
             db_general.fn_todate(j.todate), 1, h.coid, h.boid, userid
        FROM JSON_TABLE(IFNULL(roster_projinstallteam_tvp, '[]'), '$[*]' COLUMNS(memberid VARCHAR(20) PATH '$.memberid',
               teamid VARCHAR(20) PATH '$.teamid', projid VARCHAR(20) PATH '$.projid', fromdate VARCHAR(30) PATH '$.fromdate',
               todate VARCHAR(30) PATH '$.todate')) j JOIN pmsinstallteam h ON h.id = v_id;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- roster days of the projects of one type (projtype), by team, project, dates (overlapping) and member name
CREATE PROCEDURE pr_getpmsprojectsitewiseteamallocationdata(coid INT, boid INT, projtype CHAR(1), teamid INT, projid INT, fromDate VARCHAR(30),
                                                            toDate VARCHAR(30), search VARCHAR(200))
BEGIN
  SELECT r.id, r.projid, p.projectname, p.projtype, c.name AS customername, r.teamid, t.name AS teamname, r.memberid, m.name AS membername,
         r.fromdate, r.todate, r.statusid, r.remarks
    FROM pmsteamroster r JOIN pmsproject p ON p.id = r.projid LEFT JOIN db_masters.party c ON c.id = p.partyid
    LEFT JOIN pmsteam t ON t.id = r.teamid LEFT JOIN pmsteammember m ON m.id = r.memberid
   WHERE (IFNULL(coid, 0) = 0 OR r.coid = coid) AND (IFNULL(projtype, '') = '' OR p.projtype = projtype)
     AND (IFNULL(teamid, 0) = 0 OR r.teamid = teamid) AND (IFNULL(projid, 0) = 0 OR r.projid = projid)
     AND (db_general.fn_todate(fromDate) IS NULL OR r.todate >= db_general.fn_todate(fromDate))
     AND (db_general.fn_todate(toDate) IS NULL OR r.fromdate <= db_general.fn_todate(toDate))
     AND (IFNULL(search, '') = '' OR m.name LIKE CONCAT('%', search, '%') OR p.projectname LIKE CONCAT('%', search, '%'))
   ORDER BY r.fromdate, r.id;
END //

-- the member's roster days that overlap the dates (a member is on one site at a time)
CREATE PROCEDURE pr_checkteammemberexists(memberid INT, fromDate VARCHAR(30), toDate VARCHAR(30))
BEGIN
  SELECT r.id, r.memberid, r.projid, p.projectname, r.fromdate, r.todate
    FROM pmsteamroster r LEFT JOIN pmsproject p ON p.id = r.projid
   WHERE r.memberid = memberid AND (db_general.fn_todate(fromDate) IS NULL OR r.todate >= db_general.fn_todate(fromDate))
     AND (db_general.fn_todate(toDate) IS NULL OR r.fromdate <= db_general.fn_todate(toDate));
END //

CREATE PROCEDURE pr_checkmemberroster(memberid INT, fromdate DATE, todate DATE)
BEGIN
  SELECT r.id, r.memberid, r.projid, p.projectname, r.fromdate, r.todate, r.statusid
    FROM pmsteamroster r LEFT JOIN pmsproject p ON p.id = r.projid
   WHERE r.memberid = memberid AND (fromdate IS NULL OR r.todate >= fromdate) AND (todate IS NULL OR r.fromdate <= todate);
END //

CREATE PROCEDURE pr_getpmsteamrosterlist(coid INT, boid INT, userid INT, teamid INT, monthid INT, year INT, statusid INT, fromDate DATE, toDate DATE,
                                         search VARCHAR(200))
BEGIN
  SELECT r.id, r.memberid, m.name AS membername, r.teamid, t.name AS teamname, r.projid, p.projectname, r.monthid, r.year, r.fromdate, r.todate,
         r.statusid, r.remarks
    FROM pmsteamroster r LEFT JOIN pmsteammember m ON m.id = r.memberid LEFT JOIN pmsteam t ON t.id = r.teamid LEFT JOIN pmsproject p ON p.id = r.projid
   WHERE (IFNULL(coid, 0) = 0 OR r.coid = coid) AND (IFNULL(teamid, 0) = 0 OR r.teamid = teamid)
     AND (IFNULL(monthid, 0) = 0 OR r.monthid = monthid) AND (IFNULL(year, 0) = 0 OR r.year = year)
     AND (IFNULL(statusid, 0) = 0 OR r.statusid = statusid) AND (fromDate IS NULL OR r.todate >= fromDate) AND (toDate IS NULL OR r.fromdate <= toDate)
     AND (IFNULL(search, '') = '' OR m.name LIKE CONCAT('%', search, '%') OR p.projectname LIKE CONCAT('%', search, '%'))
   ORDER BY r.fromdate, r.id;
END //

CREATE PROCEDURE pr_getpmsteammemberrosterdata(coid INT, boid INT, memberid INT, projid INT, monthid INT, year INT)
BEGIN
  SELECT r.id, r.memberid, m.name AS membername, r.teamid, r.projid, p.projectname, r.monthid, r.year, r.fromdate, r.todate, r.statusid, r.remarks
    FROM pmsteamroster r LEFT JOIN pmsteammember m ON m.id = r.memberid LEFT JOIN pmsproject p ON p.id = r.projid
   WHERE (IFNULL(memberid, 0) = 0 OR r.memberid = memberid) AND (IFNULL(projid, 0) = 0 OR r.projid = projid)
     AND (IFNULL(monthid, 0) = 0 OR r.monthid = monthid) AND (IFNULL(year, 0) = 0 OR r.year = year)
   ORDER BY r.fromdate, r.id;
END //

-- roster rows: a row with an id changes that row, one without is added
CREATE PROCEDURE pr_updatepmsteamrosterdata(coid INT, boid INT, userid INT, hdrarray LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_roster AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.memberid, '') AS memberid, NULLIF(j.teamid, '') AS teamid, NULLIF(j.projid, '') AS projid,
           NULLIF(j.monthid, '') AS monthid, NULLIF(j.year, '') AS year, db_general.fn_todate(j.fromdate) AS fromdate,
           db_general.fn_todate(j.todate) AS todate, NULLIF(j.statusid, '') AS statusid, j.remarks
      FROM JSON_TABLE(hdrarray, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', memberid VARCHAR(20) PATH '$.memberid', teamid VARCHAR(20) PATH '$.teamid',
             projid VARCHAR(20) PATH '$.projid', monthid VARCHAR(20) PATH '$.monthid', year VARCHAR(20) PATH '$.year',
             fromdate VARCHAR(30) PATH '$.fromdate', todate VARCHAR(30) PATH '$.todate', statusid VARCHAR(20) PATH '$.statusid',
             remarks VARCHAR(2000) PATH '$.remarks')) j;
  IF EXISTS (SELECT 1 FROM tmp_roster t WHERE t.memberid IS NULL OR t.fromdate IS NULL) THEN
    SELECT 0 AS id, 'Member and from date are required' AS message;
  ELSE
    UPDATE pmsteamroster r JOIN tmp_roster t ON t.id = r.id
       SET r.memberid = t.memberid, r.teamid = t.teamid, r.projid = t.projid, r.monthid = IFNULL(t.monthid, MONTH(t.fromdate)),
           r.year = IFNULL(t.year, YEAR(t.fromdate)), r.fromdate = t.fromdate, r.todate = t.todate, r.statusid = t.statusid, r.remarks = t.remarks;
    INSERT INTO pmsteamroster (memberid, teamid, projid, monthid, year, fromdate, todate, statusid, remarks, coid, boid, createdby)
      SELECT t.memberid, t.teamid, t.projid, IFNULL(t.monthid, MONTH(t.fromdate)), IFNULL(t.year, YEAR(t.fromdate)), t.fromdate, t.todate, t.statusid,
             t.remarks, coid, boid, userid
        FROM tmp_roster t WHERE t.id IS NULL;
    SELECT COUNT(*) AS id, 'Saved successfully' AS message FROM tmp_roster t;
  END IF;
  DROP TEMPORARY TABLE tmp_roster;
END //

-- ---------- packing lists
CREATE PROCEDURE pr_getcommonapipackinglist(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT m.id, m.MachineName AS name FROM db_masters.mst_machine m ORDER BY m.MachineName;
  SELECT c.id, c.name FROM db_masters.party c WHERE c.partytype = 'C' AND c.isactive = 1 ORDER BY c.name;
  SELECT CONCAT('PL/', LPAD(IFNULL(MAX(p.id), 0) + 1, 4, '0')) AS listno FROM pmspackinglist p;
  SELECT CONCAT('DPL/', LPAD(IFNULL(MAX(d.id), 0) + 1, 4, '0')) AS listno FROM pmsdispatchpackinglist d;
END //

CREATE PROCEDURE pr_getpmspackinglist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.listno, p.listdate, p.name, p.remarks, p.createdby, p.createdon
    FROM pmspackinglist p
   WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid)
     AND (IFNULL(search, '') = '' OR p.listno LIKE CONCAT('%', search, '%') OR p.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', p.name, LPAD(p.id, 10, '0')), NULL) DESC, IF(sort = 'name', p.name, LPAD(p.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getpmspackinglistdata(coid INT, boid INT, id BIGINT)
BEGIN
  SELECT p.id, p.listno, p.listdate, p.name, p.remarks, p.coid, p.boid, p.fyid, p.createdby, p.createdon FROM pmspackinglist p WHERE p.id = id;
  SELECT d.id, d.hdrid, d.machineid, m.MachineName AS machinename, d.partdesc, d.partrefno, d.qty, d.parttype, d.variablespecification
    FROM pmspackinglistdtl d LEFT JOIN db_masters.mst_machine m ON m.id = d.machineid WHERE d.hdrid = id ORDER BY d.id;
END //

-- a packing list (a name once) with its parts, replaced on Update
CREATE PROCEDURE pr_savepmsmasterpackinglistdata(statementtype VARCHAR(20), userid INT, hdr_proj_tvp LONGTEXT, dtl_proj_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_name VARCHAR(200);
  SELECT NULLIF(j.id, ''), NULLIF(TRIM(j.name), '') INTO v_id, v_name
    FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', name VARCHAR(200) PATH '$.name')) j LIMIT 1;
  IF v_name IS NULL THEN
    SELECT 0 AS id, 'Packing list name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM pmspackinglist p WHERE p.name = v_name AND p.id <> IF(statementtype = 'Update', IFNULL(v_id, 0), 0)) THEN
    SELECT 0 AS id, 'Packing list already exists' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmspackinglist p WHERE p.id = v_id) THEN
    SELECT 0 AS id, 'Packing list not found' AS message;
  ELSE
    REPLACE INTO pmspackinglist (id, listno, listdate, name, remarks, coid, boid, fyid, createdby, modifiedby, modifiedon)
      SELECT IF(statementtype = 'Update', v_id, NULL), j.listno, db_general.fn_todate(j.listdate), v_name, j.remarks, NULLIF(j.coid, ''),
             NULLIF(j.boid, ''), NULLIF(j.fyid, ''), userid, IF(statementtype = 'Update', userid, NULL), IF(statementtype = 'Update', NOW(), NULL)
        FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(listno VARCHAR(50) PATH '$.listno', listdate VARCHAR(30) PATH '$.listdate',
               remarks VARCHAR(2000) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid')) j
       LIMIT 1;
    IF statementtype <> 'Update' THEN SET v_id = LAST_INSERT_ID(); END IF;
    DELETE d FROM pmspackinglistdtl d WHERE d.hdrid = v_id;
    INSERT INTO pmspackinglistdtl (hdrid, machineid, partdesc, partrefno, qty, parttype, variablespecification)
      SELECT v_id, NULLIF(j.machineid, ''), j.partdesc, j.partrefno, NULLIF(j.qty, ''), j.parttype, j.variablespecification
        FROM JSON_TABLE(IFNULL(dtl_proj_tvp, '[]'), '$[*]' COLUMNS(machineid VARCHAR(20) PATH '$.machineid', partdesc VARCHAR(500) PATH '$.partdesc',
               partrefno VARCHAR(100) PATH '$.partrefno', qty VARCHAR(20) PATH '$.qty', parttype VARCHAR(100) PATH '$.parttype',
               variablespecification VARCHAR(500) PATH '$.variablespecification')) j;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

CREATE PROCEDURE pr_getpmsdispatchpackinglist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                              search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.listno, p.listdate, p.oaid, p.woid, p.customerid, c.name AS customername, p.plantid, p.createdby, p.createdon
    FROM pmsdispatchpackinglist p LEFT JOIN db_masters.party c ON c.id = p.customerid
   WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid)
     AND (IFNULL(search, '') = '' OR p.listno LIKE CONCAT('%', search, '%') OR c.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'listno', p.listno, LPAD(p.id, 10, '0')), NULL) DESC, IF(sort = 'listno', p.listno, LPAD(p.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getpmsdispatchpackinglistdata(coid INT, boid INT, id BIGINT)
BEGIN
  SELECT p.id, p.listno, p.listdate, p.oaid, p.woid, p.customerid, c.name AS customername, p.plantid, p.coid, p.boid, p.fyid, p.createdby, p.createdon
    FROM pmsdispatchpackinglist p LEFT JOIN db_masters.party c ON c.id = p.customerid WHERE p.id = id;
  SELECT d.id, d.hdrid, d.machineid, m.MachineName AS machinename, d.partdesc, d.variablespecification, d.partno, d.qty, d.packingno, d.packingtypeid,
         d.packingtype, d.dispatchstatus, d.consignmentno, d.vehicleno, d.dispatchdate, d.remarks
    FROM pmsdispatchpackinglistdtl d LEFT JOIN db_masters.mst_machine m ON m.id = d.machineid WHERE d.hdrid = id ORDER BY d.id;
END //

-- a dispatch packing list (a list number once) for a customer, with its parts, replaced on Update
CREATE PROCEDURE pr_savepmsdispatchpackinglistdata(statementtype VARCHAR(20), userid INT, hdr_proj_tvp LONGTEXT, dtl_proj_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_no VARCHAR(50); DECLARE v_cust INT;
  SELECT NULLIF(j.id, ''), NULLIF(TRIM(j.listno), ''), NULLIF(j.customerid, '') INTO v_id, v_no, v_cust
    FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', listno VARCHAR(50) PATH '$.listno',
                                                   customerid VARCHAR(20) PATH '$.customerid')) j LIMIT 1;
  IF v_no IS NULL OR v_cust IS NULL THEN
    SELECT 0 AS id, 'List number and customer are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM pmsdispatchpackinglist p WHERE p.listno = v_no AND p.id <> IF(statementtype = 'Update', IFNULL(v_id, 0), 0)) THEN
    SELECT 0 AS id, 'List number already exists' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmsdispatchpackinglist p WHERE p.id = v_id) THEN
    SELECT 0 AS id, 'Dispatch packing list not found' AS message;
  ELSE
    REPLACE INTO pmsdispatchpackinglist (id, listno, listdate, oaid, woid, customerid, plantid, coid, boid, fyid, createdby, modifiedby, modifiedon)
      SELECT IF(statementtype = 'Update', v_id, NULL), v_no, db_general.fn_todate(j.listdate), NULLIF(j.oaid, ''), NULLIF(j.woid, ''), v_cust,
             NULLIF(j.plantid, ''), NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''), userid, IF(statementtype = 'Update', userid, NULL),
             IF(statementtype = 'Update', NOW(), NULL)
        FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(listdate VARCHAR(30) PATH '$.listdate', oaid VARCHAR(20) PATH '$.oaid', woid VARCHAR(20) PATH '$.woid',
               plantid VARCHAR(20) PATH '$.plantid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid')) j
       LIMIT 1;
    IF statementtype <> 'Update' THEN SET v_id = LAST_INSERT_ID(); END IF;
    DELETE d FROM pmsdispatchpackinglistdtl d WHERE d.hdrid = v_id;
    INSERT INTO pmsdispatchpackinglistdtl (hdrid, machineid, partdesc, variablespecification, partno, qty, packingno, packingtypeid, packingtype,
                                           dispatchstatus, consignmentno, vehicleno, dispatchdate, remarks)
      SELECT v_id, NULLIF(j.machineid, ''), j.partdesc, j.variablespecification, j.partno, NULLIF(j.qty, ''), j.packingno, NULLIF(j.packingtypeid, ''),
             j.packingtype, j.dispatchstatus, j.consignmentno, j.vehicleno, db_general.fn_todate(j.dispatchdate), j.remarks
        FROM JSON_TABLE(IFNULL(dtl_proj_tvp, '[]'), '$[*]' COLUMNS(machineid VARCHAR(20) PATH '$.machineid', partdesc VARCHAR(500) PATH '$.partdesc',
               variablespecification VARCHAR(500) PATH '$.variablespecification', partno VARCHAR(100) PATH '$.partno', qty VARCHAR(20) PATH '$.qty',
               packingno VARCHAR(100) PATH '$.packingno', packingtypeid VARCHAR(20) PATH '$.packingtypeid', packingtype VARCHAR(100) PATH '$.packingtype',
               dispatchstatus VARCHAR(50) PATH '$.dispatchstatus', consignmentno VARCHAR(100) PATH '$.consignmentno',
               vehicleno VARCHAR(50) PATH '$.vehicleno', dispatchdate VARCHAR(30) PATH '$.dispatchdate', remarks VARCHAR(2000) PATH '$.remarks')) j;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- ---------- tour programme
CREATE PROCEDURE pr_getcommonapitour(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT e.id, e.empname AS name, e.empno, e.mobile_no FROM db_masters.employee e WHERE e.isactive = 1 ORDER BY e.empname;
  SELECT CONCAT('TP/', LPAD(IFNULL(MAX(t.id), 0) + 1, 4, '0')) AS slipno FROM pmstourprogramme t;
  SELECT p.id, p.projectname AS name FROM pmsproject p WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.projectname;
END //

CREATE PROCEDURE pr_getpmstourprogrammelist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                            search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.id, t.slipno, t.dated, t.employeeid, e.empname AS employeename, t.employeecode, t.placetovisit, t.purposetovisit,
         t.tourfromdate, t.tourtodate, t.tourdays, t.advancerequired, t.approvedby, t.createdby, t.createdon
    FROM pmstourprogramme t LEFT JOIN db_masters.employee e ON e.id = t.employeeid
   WHERE (IFNULL(coid, 0) = 0 OR t.coid = coid)
     AND (IFNULL(search, '') = '' OR t.slipno LIKE CONCAT('%', search, '%') OR t.placetovisit LIKE CONCAT('%', search, '%')
          OR e.empname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'slipno', t.slipno, LPAD(t.id, 10, '0')), NULL) DESC, IF(sort = 'slipno', t.slipno, LPAD(t.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getpmstourprogrammedata(coid INT, boid INT, id BIGINT)
BEGIN
  SELECT t.*, e.empname AS employeename FROM pmstourprogramme t LEFT JOIN db_masters.employee e ON e.id = t.employeeid WHERE t.id = id;
  SELECT d.id, d.hdrid, d.place, d.date, d.time FROM pmstourprogrammedtl d WHERE d.hdrid = id ORDER BY d.id;
END //

-- a tour slip (a slip number once; to date not before from date) with its places, replaced on Update
CREATE PROCEDURE pr_savepmstourprogramme(statementtype VARCHAR(20), userid INT, hdr_proj_tvp LONGTEXT, dtl_proj_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_no VARCHAR(50); DECLARE v_from DATE; DECLARE v_to DATE;
  SELECT NULLIF(j.id, ''), NULLIF(TRIM(j.slipno), ''), db_general.fn_todate(j.tourfromdate), db_general.fn_todate(j.tourtodate)
    INTO v_id, v_no, v_from, v_to
    FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', slipno VARCHAR(50) PATH '$.slipno',
           tourfromdate VARCHAR(30) PATH '$.tourfromdate', tourtodate VARCHAR(30) PATH '$.tourtodate')) j LIMIT 1;
  IF v_no IS NULL THEN
    SELECT 0 AS id, 'Slip number is required' AS message;
  ELSEIF v_to < v_from THEN
    SELECT 0 AS id, 'Tour to date is before its from date' AS message;
  ELSEIF EXISTS (SELECT 1 FROM pmstourprogramme t WHERE t.slipno = v_no AND t.id <> IF(statementtype = 'Update', IFNULL(v_id, 0), 0)) THEN
    SELECT 0 AS id, 'Slip number already exists' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmstourprogramme t WHERE t.id = v_id) THEN
    SELECT 0 AS id, 'Tour programme not found' AS message;
  ELSE
    REPLACE INTO pmstourprogramme (id, slipno, firstemployeeid, employeeid, employeecode, dated, phonenumber, placetovisit, purposetovisit, tourfromdate,
                                   tourtodate, tourdays, accommodationtype, foodtype, vehiclereqd, vehicleno, driversname, drivermobile, foodprovided,
                                   advancerequired, appliedby, authorisedby, approvedby, coid, boid, fyid, createdby, modifiedby, modifiedon)
      SELECT IF(statementtype = 'Update', v_id, NULL), v_no, NULLIF(j.firstemployeeid, ''), NULLIF(j.employeeid, ''), j.employeecode,
             db_general.fn_todate(j.dated), j.phonenumber, j.placetovisit, j.purposetovisit, v_from, v_to,
             IFNULL(NULLIF(j.tourdays, ''), DATEDIFF(v_to, v_from) + 1), j.accommodationtype, j.foodtype, j.vehiclereqd, j.vehicleno, j.driversname,
             j.drivermobile, j.foodprovided, NULLIF(j.advancerequired, ''), NULLIF(j.appliedby, ''), NULLIF(j.authorisedby, ''),
             NULLIF(j.approvedby, ''), NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''), userid, IF(statementtype = 'Update', userid, NULL),
             IF(statementtype = 'Update', NOW(), NULL)
        FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(firstemployeeid VARCHAR(20) PATH '$.firstemployeeid', employeeid VARCHAR(20) PATH '$.employeeid',
               employeecode VARCHAR(50) PATH '$.employeecode', dated VARCHAR(30) PATH '$.dated', phonenumber VARCHAR(50) PATH '$.phonenumber',
               placetovisit VARCHAR(500) PATH '$.placetovisit', purposetovisit VARCHAR(2000) PATH '$.purposetovisit',
               tourdays VARCHAR(20) PATH '$.tourdays', accommodationtype VARCHAR(100) PATH '$.accommodationtype',
               foodtype VARCHAR(100) PATH '$.foodtype', vehiclereqd VARCHAR(10) PATH '$.vehiclereqd', vehicleno VARCHAR(50) PATH '$.vehicleno',
               driversname VARCHAR(200) PATH '$.driversname', drivermobile VARCHAR(50) PATH '$.drivermobile',
               foodprovided VARCHAR(10) PATH '$.foodprovided', advancerequired VARCHAR(20) PATH '$.advancerequired',
               appliedby VARCHAR(20) PATH '$.appliedby', authorisedby VARCHAR(20) PATH '$.authorisedby', approvedby VARCHAR(20) PATH '$.approvedby',
               coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
    IF statementtype <> 'Update' THEN SET v_id = LAST_INSERT_ID(); END IF;
    DELETE d FROM pmstourprogrammedtl d WHERE d.hdrid = v_id;
    INSERT INTO pmstourprogrammedtl (hdrid, place, date, time)
      SELECT v_id, j.place, db_general.fn_todate(j.date), j.time
        FROM JSON_TABLE(IFNULL(dtl_proj_tvp, '[]'), '$[*]' COLUMNS(place VARCHAR(500) PATH '$.place', date VARCHAR(30) PATH '$.date',
                                                                     time VARCHAR(20) PATH '$.time')) j;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- ---------- customer mails and reply history
CREATE PROCEDURE pr_getcommonapicustmail(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT c.id, c.name, c.email FROM db_masters.party c WHERE c.partytype = 'C' AND c.isactive = 1 ORDER BY c.name;
  SELECT p.id, p.projectname AS name, p.partyid FROM pmsproject p WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.projectname;
  SELECT l.id, l.title AS name FROM db_masters.doctitle l ORDER BY l.title;
END //

CREATE PROCEDURE pr_getpmscustmaillist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS m.id, m.projid, p.projectname, m.custid, c.name AS customername, m.letterid, m.mailto, m.mailcc, m.tosendon, m.senton,
         m.replyrecdon, m.statusid, m.remarks, (SELECT COUNT(*) FROM pmsreplyhistory r WHERE r.custmailid = m.id) AS replies, m.createdby, m.createdon
    FROM pmscustmail m LEFT JOIN pmsproject p ON p.id = m.projid LEFT JOIN db_masters.party c ON c.id = m.custid
   WHERE (IFNULL(coid, 0) = 0 OR m.coid = coid)
     AND (IFNULL(search, '') = '' OR c.name LIKE CONCAT('%', search, '%') OR p.projectname LIKE CONCAT('%', search, '%')
          OR m.mailto LIKE CONCAT('%', search, '%') OR m.remarks LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'tosendon', m.tosendon, LPAD(m.id, 10, '0')), NULL) DESC,
            IF(sort = 'tosendon', m.tosendon, LPAD(m.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getpmscustmaildata(coid INT, boid INT, id BIGINT)
BEGIN
  SELECT m.*, p.projectname, c.name AS customername FROM pmscustmail m LEFT JOIN pmsproject p ON p.id = m.projid
    LEFT JOIN db_masters.party c ON c.id = m.custid WHERE m.id = id;
END //

-- a letter or mail to a customer (customer and recipient required)
CREATE PROCEDURE pr_savepmscustmail(statementtype VARCHAR(20), userid INT, hdr_proj_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_cust INT; DECLARE v_to VARCHAR(1000);
  SELECT NULLIF(j.id, ''), NULLIF(j.custid, ''), NULLIF(TRIM(j.mailto), '') INTO v_id, v_cust, v_to
    FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', custid VARCHAR(20) PATH '$.custid', mailto VARCHAR(1000) PATH '$.mailto')) j
   LIMIT 1;
  IF v_cust IS NULL OR v_to IS NULL THEN
    SELECT 0 AS id, 'Customer and mail to are required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM pmscustmail m WHERE m.id = v_id) THEN
    SELECT 0 AS id, 'Customer mail not found' AS message;
  ELSE
    REPLACE INTO pmscustmail (id, projid, custid, letterid, mailto, mailcc, tosendon, remarks, senton, reasonfordelay, replyrecdon, statusid, coid, boid,
                              fyid, createdby, modifiedby, modifiedon, content)
      SELECT IF(statementtype = 'Update', v_id, NULL), NULLIF(j.projid, ''), v_cust, NULLIF(j.letterid, ''), v_to, j.mailcc,
             db_general.fn_todate(j.tosendon), j.remarks, db_general.fn_todate(j.senton), j.reasonfordelay, db_general.fn_todate(j.replyrecdon),
             NULLIF(j.statusid, ''), NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''), userid, IF(statementtype = 'Update', userid, NULL),
             IF(statementtype = 'Update', NOW(), NULL), j.content
        FROM JSON_TABLE(hdr_proj_tvp, '$[*]' COLUMNS(projid VARCHAR(20) PATH '$.projid', letterid VARCHAR(20) PATH '$.letterid',
               mailcc VARCHAR(1000) PATH '$.mailcc', tosendon VARCHAR(30) PATH '$.tosendon', remarks VARCHAR(2000) PATH '$.remarks',
               senton VARCHAR(30) PATH '$.senton', reasonfordelay VARCHAR(2000) PATH '$.reasonfordelay', replyrecdon VARCHAR(30) PATH '$.replyrecdon',
               statusid VARCHAR(20) PATH '$.statusid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid',
               content LONGTEXT PATH '$.content')) j LIMIT 1;
    IF statementtype <> 'Update' THEN SET v_id = LAST_INSERT_ID(); END IF;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- the customers that have a project (name LIKE search)
CREATE PROCEDURE pr_getcustomersforcustmail(coid INT, boid INT, search VARCHAR(200))
BEGIN
  SELECT c.id, c.name, c.email FROM db_masters.party c
   WHERE c.partytype = 'C' AND EXISTS (SELECT 1 FROM pmsproject p WHERE p.partyid = c.id)
     AND (IFNULL(search, '') = '' OR c.name LIKE CONCAT('%', search, '%'))
   ORDER BY c.name;
END //

CREATE PROCEDURE pr_getcustomerwiseproject(coid INT, boid INT, customerid BIGINT)
BEGIN
  SELECT p.id, p.projectname, p.oaid, p.statusid, p.planstartdate, p.targetdate FROM pmsproject p
   WHERE (IFNULL(customerid, 0) = 0 OR p.partyid = customerid) ORDER BY p.projectname;
END //

CREATE PROCEDURE pr_getreplyhistory(coid INT, boid INT, id BIGINT)
BEGIN
  SELECT r.id, r.custmailid, r.filename, r.imageinfo, r.replyrecdon, r.remarks, r.tablename, r.createdby, r.createdon
    FROM pmsreplyhistory r WHERE r.custmailid = id ORDER BY r.id;
END //

-- a reply's file for the customer mail id; the mail's reply date becomes the reply's
CREATE PROCEDURE pr_savereplyhistoryFile(statementtype VARCHAR(20), userid VARCHAR(50), filename VARCHAR(500), ImageInfo VARCHAR(1000),
                                         replyrecdon DATETIME, remarks VARCHAR(2000), tablename VARCHAR(100), id VARCHAR(50))
BEGIN
  INSERT INTO pmsreplyhistory (custmailid, filename, imageinfo, replyrecdon, remarks, tablename, createdby)
    VALUES (id, filename, ImageInfo, replyrecdon, remarks, tablename, userid);
  UPDATE pmscustmail m SET m.replyrecdon = DATE(replyrecdon) WHERE m.id = id AND replyrecdon IS NOT NULL;
  SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
END //

DELIMITER ;

DELIMITER //

-- ---------- the customer's orders (the sales module's db_sop.customerorder) and an order's work orders
CREATE PROCEDURE pr_getcustOAlistforpms(coid INT, boid INT, fyid INT, customerid BIGINT)
BEGIN
  SELECT o.id, o.oano, o.oadate, o.customerid, o.customername, o.orderstatus FROM db_sop.customerorder o
   WHERE o.customerid = customerid AND (IFNULL(coid, 0) = 0 OR o.coid = coid) ORDER BY o.id DESC;
END //

DELIMITER ;

DELIMITER //

-- the sales work orders (the sales module's db_sop.saleworkorder) of a customer order
CREATE PROCEDURE pr_getcustwolistforpms(coid INT, boid INT, fyid INT, oaid BIGINT)
BEGIN
  SELECT w.id, w.swono, w.swodate, w.oaid, w.itemid, w.itemname, w.status FROM db_sop.saleworkorder w
   WHERE w.oaid = oaid AND (IFNULL(coid, 0) = 0 OR w.coid = coid) ORDER BY w.id DESC;
END //

DELIMITER ;
