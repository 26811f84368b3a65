-- db_mt, maintenance: tickets (MT) with photos, maintenance orders (MO) with team progress and parts, teams, templates of activities
-- per machine category, and the reports over them. Machines are db_masters.mst_machine, employees db_masters.employee.
-- Ticket status (mtstatusid): 1 open, 2 order issued, 3 closed. Order status (mostatusid): 1 open, 2 in progress, 3 completed, 4 closed.
-- Ticket type (mttype): B breakdown, P preventive.

CREATE TABLE mt_header (id INT AUTO_INCREMENT PRIMARY KEY, mtno VARCHAR(50), mtdate DATE, mttime VARCHAR(10), mtduedate DATE, mtduetime VARCHAR(10),
  mtmoid INT, mttype VARCHAR(10), mtcatg VARCHAR(10), mttempid INT, mtdeptid INT, mtassetid INT, mtassetlocation VARCHAR(200), mtfreqid INT,
  mtpriorityid INT, mtownerid INT, mtstatusid INT, mtlastmaintdate DATE, mtproblem VARCHAR(1000), mtdelaydays INT, mtdocuploaded TINYINT(1) NOT NULL DEFAULT 0,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE mt_images (id INT AUTO_INCREMENT PRIMARY KEY, mtid INT NOT NULL, filename VARCHAR(300), imageinfo VARCHAR(1000), coid INT, boid INT, fyid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE mo_header (id INT AUTO_INCREMENT PRIMARY KEY, mono VARCHAR(50), modate DATE, motime VARCHAR(10), mtid INT NOT NULL, motemplateid INT,
  mopriorityid INT, moqueueno INT, mostartdate DATE, moenddate DATE, mostatusid INT, machinedowntimehours INT, machinedowntimemins INT,
  mototlbr DECIMAL(18,2), mototparts DECIMAL(18,2), mototoutsidelbr DECIMAL(18,2), motottimetakenhours INT, motottimetakenmins INT, morootcauseid INT,
  moremarks VARCHAR(1000), createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, moteamtype VARCHAR(10),
  moassignedteamid INT, machineupon DATE, machineupat VARCHAR(10), moclosedon DATE, moclosedat VARCHAR(10), moclosedby INT, mocompletedon DATE,
  mocompletedat VARCHAR(10), motottimetakendays INT, machinedowntimedays INT, hourslost DECIMAL(9,2), nextmaintdate DATE);
CREATE TABLE mo_detail (id INT AUTO_INCREMENT PRIMARY KEY, moid INT NOT NULL, moteamtype VARCHAR(10), moassignedteamid INT, mostartdate DATE,
  mostarttime VARCHAR(10), moteamenddate DATE, moteamendtime VARCHAR(10), molbr DECIMAL(18,2), moparts DECIMAL(18,2), mooutsidelbr DECIMAL(18,2),
  moteamremarks VARCHAR(1000));
CREATE TABLE mo_partsamtcalc (id INT AUTO_INCREMENT PRIMARY KEY, moid INT NOT NULL, mtid INT, teamid INT, reqnid INT, itemid INT, consumedqty DECIMAL(18,4),
  itemrate DECIMAL(18,4), coid INT, boid INT);
CREATE TABLE mo_team (id INT AUTO_INCREMENT PRIMARY KEY, teamleaderid INT, teamname VARCHAR(200) NOT NULL, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  modifiedby INT, modifiedon DATETIME, isactive TINYINT(1) NOT NULL DEFAULT 1, deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE mt_template (id INT AUTO_INCREMENT PRIMARY KEY, mccatgid INT, name VARCHAR(200) NOT NULL, effectivefrom DATE, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE mt_template_activity (id INT AUTO_INCREMENT PRIMARY KEY, templateid INT NOT NULL, srno INT, activity VARCHAR(500));
CREATE TABLE mt_machine_template (id INT AUTO_INCREMENT PRIMARY KEY, templateid INT NOT NULL, machineid INT NOT NULL, mccatgid INT);

DELIMITER //

-- A page of tickets (number, problem or machine LIKE search; type = mttype; dates on mtdate; listtype P = without an order, O = with one;
-- teamtype = the order's team type); then the total count.
CREATE PROCEDURE pr_getticketslist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                   type VARCHAR(20), fromdate DATE, todate DATE, searchtype VARCHAR(20), teamtype CHAR(10), listtype CHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.id, t.mtno, t.mtdate, t.mttime, t.mtduedate, t.mttype, t.mtcatg, t.mtassetid, m.MachineName AS machine, t.mtdeptid,
         d.name AS department, t.mtpriorityid, t.mtstatusid, t.mtproblem, t.mtmoid, o.mono, o.mostatusid, o.moteamtype, t.mtdocuploaded
    FROM mt_header t LEFT JOIN db_masters.mst_machine m ON m.id = t.mtassetid LEFT JOIN db_masters.department d ON d.id = t.mtdeptid
         LEFT JOIN mo_header o ON o.id = t.mtmoid
   WHERE (IFNULL(coid, 0) = 0 OR t.coid = coid) AND (IFNULL(type, '') IN ('', '0', 'all') OR t.mttype = type)
     AND (fromdate IS NULL OR t.mtdate >= fromdate) AND (todate IS NULL OR t.mtdate <= todate)
     AND (IFNULL(listtype, '') = '' OR (listtype = 'P' AND t.mtmoid IS NULL) OR (listtype = 'O' AND t.mtmoid IS NOT NULL))
     AND (IFNULL(teamtype, '') = '' OR o.moteamtype = teamtype)
     AND (IFNULL(search, '') = '' OR t.mtno LIKE CONCAT('%', search, '%') OR t.mtproblem LIKE CONCAT('%', search, '%') OR m.MachineName LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'mtno', t.mtno, LPAD(t.id, 10, '0')), NULL) DESC, IF(sort = 'mtno', t.mtno, LPAD(t.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The ticket; its photos; its order; the activities of its template.
CREATE PROCEDURE pr_getticketdata(coid INT, boid INT, id INT)
BEGIN
  SELECT t.*, m.MachineName AS machine, m.MCCatgId AS mccatgid FROM mt_header t LEFT JOIN db_masters.mst_machine m ON m.id = t.mtassetid WHERE t.id = id;
  SELECT i.id, i.mtid, i.filename, i.imageinfo, i.createdon FROM mt_images i WHERE i.mtid = id ORDER BY i.id;
  SELECT o.* FROM mo_header o WHERE o.mtid = id;
  SELECT a.id, a.templateid, a.srno, a.activity FROM mt_template_activity a JOIN mt_header t ON t.mttempid = a.templateid WHERE t.id = id ORDER BY a.srno, a.id;
END //

-- Look-ups of the ticket screen: departments, machine categories, machines, employees, templates, teams, customers, types, statuses.
CREATE PROCEDURE pr_commonapiticket(coid INT, boid INT, fyid INT)
BEGIN
  SELECT d.id, d.name FROM db_masters.department d ORDER BY d.name;
  SELECT c.id, c.name FROM db_masters.mc_category c ORDER BY c.name;
  SELECT m.id, m.MachineName AS name, m.MCCatgId AS mccatgid, m.location, m.deptid FROM db_masters.mst_machine m ORDER BY m.MachineName;
  SELECT e.id, e.empname AS name, e.deptid FROM db_masters.employee e ORDER BY e.empname;
  SELECT t.id, t.name, t.mccatgid FROM mt_template t ORDER BY t.name;
  SELECT t.id, t.teamname AS name, t.teamleaderid FROM mo_team t WHERE t.isactive = 1 ORDER BY t.teamname;
  SELECT p.id, p.name FROM db_masters.party p WHERE p.partytype = 'C' ORDER BY p.name;
  SELECT 'B' AS id, 'Breakdown' AS name UNION ALL SELECT 'P', 'Preventive';
  SELECT 1 AS id, 'Open' AS name UNION ALL SELECT 2, 'Order issued' UNION ALL SELECT 3, 'Closed';
END //

CREATE PROCEDURE pr_getmachinesListbycatgid(coid INT, boid INT, catgid INT)
BEGIN
  SELECT m.id, m.MachineName AS name, m.MCCatgId AS mccatgid, m.location, m.deptid, m.LastMaint, m.NextMaint
    FROM db_masters.mst_machine m WHERE IFNULL(catgid, 0) = 0 OR m.MCCatgId = catgid ORDER BY m.MachineName;
END //

CREATE PROCEDURE pr_getemployeeListbydeptid(coid INT, boid INT, deptid INT)
BEGIN
  SELECT e.id, e.empno, e.empname AS name, e.deptid FROM db_masters.employee e WHERE IFNULL(deptid, 0) = 0 OR e.deptid = deptid ORDER BY e.empname;
END //

-- The machines that the customer's tickets named (the customer is the ticket's owner, mtownerid, on tickets of category C).
CREATE PROCEDURE pr_getcustomermachinesbycustid(coid INT, boid INT, custid INT)
BEGIN
  SELECT DISTINCT m.id, m.MachineName AS name, m.MCCatgId AS mccatgid, m.MCSRNo, m.location
    FROM mt_header t JOIN db_masters.mst_machine m ON m.id = t.mtassetid WHERE t.mtcatg = 'C' AND t.mtownerid = custid ORDER BY m.MachineName;
END //

-- A page of the machines with a template whose next maintenance (the machine's NextMaint or its last order's nextmaintdate) falls in
-- fromdate..todate, with the open ticket if one was raised; then the total count.
CREATE PROCEDURE pr_getmachinearraytogenerateticket(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                                    fromdate DATE, todate DATE)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS x.* FROM (
    SELECT m.id AS machineid, m.MachineName AS machine, m.MCCatgId AS mccatgid, m.deptid, m.location, mt.templateid, tp.name AS template, m.LastMaint,
           GREATEST(IFNULL(m.NextMaint, DATE'1900-01-01'), IFNULL((SELECT MAX(o.nextmaintdate) FROM mo_header o JOIN mt_header t ON t.id = o.mtid
                                                               WHERE t.mtassetid = m.id), DATE'1900-01-01')) AS duedate,
           (SELECT MAX(t.id) FROM mt_header t WHERE t.mtassetid = m.id AND t.mttype = 'P' AND IFNULL(t.mtstatusid, 1) <> 3) AS openticketid
      FROM db_masters.mst_machine m JOIN mt_machine_template mt ON mt.machineid = m.id JOIN mt_template tp ON tp.id = mt.templateid) x
   WHERE x.duedate > DATE'1900-01-01' AND (fromdate IS NULL OR x.duedate >= fromdate) AND (todate IS NULL OR x.duedate <= todate)
   ORDER BY IF(sortorder = 'desc', x.duedate, NULL) DESC, x.duedate, x.machineid
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Insert or Update the one ticket of header_tvp; a ticket needs a date and a machine. A new ticket is open and numbered MT/<id>.
CREATE PROCEDURE pr_savemaintenanceticket(statementtype VARCHAR(20), userid INT, coid INT, boid INT, header_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_mt AS
    SELECT NULLIF(j.id, '') AS id, j.mtno, db_general.fn_todate(j.mtdate) AS mtdate, j.mttime, db_general.fn_todate(j.mtduedate) AS mtduedate, j.mtduetime,
           j.mttype, j.mtcatg, NULLIF(j.mttempid, '') AS mttempid, NULLIF(j.mtdeptid, '') AS mtdeptid, NULLIF(j.mtassetid, '') AS mtassetid,
           j.mtassetlocation, NULLIF(j.mtfreqid, '') AS mtfreqid, NULLIF(j.mtpriorityid, '') AS mtpriorityid, NULLIF(j.mtownerid, '') AS mtownerid,
           NULLIF(j.mtstatusid, '') AS mtstatusid, db_general.fn_todate(j.mtlastmaintdate) AS mtlastmaintdate, j.mtproblem,
           NULLIF(j.mtdelaydays, '') AS mtdelaydays
      FROM JSON_TABLE(header_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', mtno VARCHAR(50) PATH '$.mtno', mtdate VARCHAR(30) PATH '$.mtdate',
             mttime VARCHAR(10) PATH '$.mttime', mtduedate VARCHAR(30) PATH '$.mtduedate', mtduetime VARCHAR(10) PATH '$.mtduetime',
             mttype VARCHAR(10) PATH '$.mttype', mtcatg VARCHAR(10) PATH '$.mtcatg', mttempid VARCHAR(20) PATH '$.mttempid', mtdeptid VARCHAR(20) PATH '$.mtdeptid',
             mtassetid VARCHAR(20) PATH '$.mtassetid', mtassetlocation VARCHAR(200) PATH '$.mtassetlocation', mtfreqid VARCHAR(20) PATH '$.mtfreqid',
             mtpriorityid VARCHAR(20) PATH '$.mtpriorityid', mtownerid VARCHAR(20) PATH '$.mtownerid', mtstatusid VARCHAR(20) PATH '$.mtstatusid',
             mtlastmaintdate VARCHAR(30) PATH '$.mtlastmaintdate', mtproblem VARCHAR(1000) PATH '$.mtproblem', mtdelaydays VARCHAR(20) PATH '$.mtdelaydays')) j;
  SELECT t.id INTO v_id FROM tmp_mt t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_mt t WHERE t.mtdate IS NOT NULL AND t.mtassetid IS NOT NULL) <> 1 THEN
    SELECT 0 AS id, 'One ticket with a date and a machine is required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM mt_header h WHERE h.id = v_id) THEN
    SELECT 0 AS id, 'Ticket not found' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      UPDATE mt_header h SET h.modifiedby = userid, h.modifiedon = NOW() WHERE h.id = v_id;
    ELSE
      INSERT INTO mt_header (createdby, coid, boid, mtstatusid) VALUES (userid, coid, boid, 1);
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE mt_header h JOIN tmp_mt t
       SET h.mtno = IFNULL(NULLIF(t.mtno, ''), IFNULL(h.mtno, CONCAT('MT/', v_id))), h.mtdate = t.mtdate, h.mttime = t.mttime, h.mtduedate = t.mtduedate,
           h.mtduetime = t.mtduetime, h.mttype = t.mttype, h.mtcatg = t.mtcatg, h.mttempid = t.mttempid, h.mtdeptid = t.mtdeptid, h.mtassetid = t.mtassetid,
           h.mtassetlocation = t.mtassetlocation, h.mtfreqid = t.mtfreqid, h.mtpriorityid = t.mtpriorityid, h.mtownerid = t.mtownerid,
           h.mtstatusid = IFNULL(t.mtstatusid, h.mtstatusid), h.mtlastmaintdate = t.mtlastmaintdate, h.mtproblem = t.mtproblem, h.mtdelaydays = t.mtdelaydays
     WHERE h.id = v_id;
    SELECT v_id AS id, (SELECT h.mtno FROM mt_header h WHERE h.id = v_id) AS mtno, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_mt;
END //

-- A photo of ticket mtno (the ticket's id) written to ImageInfo: recorded, and the ticket marked as having documents.
CREATE PROCEDURE pr_saveticket_images(statementtype VARCHAR(20), userid INT, filename VARCHAR(300), ImageInfo VARCHAR(1000), coid INT, boid INT, fyid INT, mtno BIGINT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM mt_header h WHERE h.id = mtno) THEN
    SELECT 0 AS id, 'Ticket not found' AS message;
  ELSE
    INSERT INTO mt_images (mtid, filename, imageinfo, coid, boid, fyid, createdby) VALUES (mtno, filename, ImageInfo, coid, boid, fyid, userid);
    UPDATE mt_header h SET h.mtdocuploaded = 1 WHERE h.id = mtno;
    SELECT LAST_INSERT_ID() AS id, 'Uploaded successfully' AS message;
  END IF;
END //

-- Insert or Update the order of one ticket (mtid); a new order is open, numbered MO/<id>, and its ticket becomes "order issued".
CREATE PROCEDURE pr_savemaintenanceorder(statementtype VARCHAR(20), userid INT, header_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_mtid INT;
  CREATE TEMPORARY TABLE tmp_mo AS
    SELECT NULLIF(j.id, '') AS id, j.mono, db_general.fn_todate(j.modate) AS modate, j.motime, NULLIF(j.mtid, '') AS mtid, NULLIF(j.motemplateid, '') AS motemplateid,
           NULLIF(j.mopriorityid, '') AS mopriorityid, NULLIF(j.moqueueno, '') AS moqueueno, db_general.fn_todate(j.mostartdate) AS mostartdate,
           db_general.fn_todate(j.moenddate) AS moenddate, NULLIF(j.mostatusid, '') AS mostatusid, j.moremarks, j.moteamtype,
           NULLIF(j.moassignedteamid, '') AS moassignedteamid, db_general.fn_todate(j.nextmaintdate) AS nextmaintdate
      FROM JSON_TABLE(header_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', mono VARCHAR(50) PATH '$.mono', modate VARCHAR(30) PATH '$.modate',
             motime VARCHAR(10) PATH '$.motime', mtid VARCHAR(20) PATH '$.mtid', motemplateid VARCHAR(20) PATH '$.motemplateid',
             mopriorityid VARCHAR(20) PATH '$.mopriorityid', moqueueno VARCHAR(20) PATH '$.moqueueno', mostartdate VARCHAR(30) PATH '$.mostartdate',
             moenddate VARCHAR(30) PATH '$.moenddate', mostatusid VARCHAR(20) PATH '$.mostatusid', moremarks VARCHAR(1000) PATH '$.moremarks',
             moteamtype VARCHAR(10) PATH '$.moteamtype', moassignedteamid VARCHAR(20) PATH '$.moassignedteamid',
             nextmaintdate VARCHAR(30) PATH '$.nextmaintdate')) j;
  SELECT t.id, t.mtid INTO v_id, v_mtid FROM tmp_mo t LIMIT 1;
  IF NOT EXISTS (SELECT 1 FROM mt_header h WHERE h.id = v_mtid) OR (SELECT COUNT(*) FROM tmp_mo t) <> 1 THEN
    SELECT 0 AS id, 'One order of an existing ticket is required' AS message;
  ELSEIF statementtype <> 'Update' AND EXISTS (SELECT 1 FROM mo_header o WHERE o.mtid = v_mtid) THEN
    SELECT 0 AS id, 'The ticket already has an order' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM mo_header o WHERE o.id = v_id) THEN
    SELECT 0 AS id, 'Order not found' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      UPDATE mo_header o SET o.modifiedby = userid, o.modifiedon = NOW() WHERE o.id = v_id;
    ELSE
      INSERT INTO mo_header (mtid, createdby, mostatusid) VALUES (v_mtid, userid, 1);
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE mo_header o JOIN tmp_mo t
       SET o.mono = IFNULL(NULLIF(t.mono, ''), IFNULL(o.mono, CONCAT('MO/', v_id))), o.modate = IFNULL(t.modate, CURDATE()), o.motime = t.motime,
           o.mtid = t.mtid, o.motemplateid = t.motemplateid, o.mopriorityid = t.mopriorityid, o.moqueueno = t.moqueueno, o.mostartdate = t.mostartdate,
           o.moenddate = t.moenddate, o.mostatusid = IFNULL(t.mostatusid, o.mostatusid), o.moremarks = t.moremarks, o.moteamtype = t.moteamtype,
           o.moassignedteamid = t.moassignedteamid, o.nextmaintdate = t.nextmaintdate
     WHERE o.id = v_id;
    UPDATE mt_header h SET h.mtmoid = v_id, h.mtstatusid = 2 WHERE h.id = v_mtid;
    SELECT v_id AS id, (SELECT o.mono FROM mo_header o WHERE o.id = v_id) AS mono, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_mo;
END //

-- Progress of an order: its header (status, times, closure, root cause, next maintenance) is updated, its team rows and parts replaced; the
-- labour, parts and outside labour totals come from the team rows and parts. Closing it (moclosedon) closes its ticket and sets the
-- machine's last and next maintenance.
CREATE PROCEDURE pr_savemoprogress(statementtype VARCHAR(20), userid INT, header_tvp LONGTEXT, detail_tvp LONGTEXT, partsamtcalc_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_mo AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.mostatusid, '') AS mostatusid, db_general.fn_todate(j.mostartdate) AS mostartdate,
           db_general.fn_todate(j.moenddate) AS moenddate, NULLIF(j.machinedowntimedays, '') AS machinedowntimedays,
           NULLIF(j.machinedowntimehours, '') AS machinedowntimehours, NULLIF(j.machinedowntimemins, '') AS machinedowntimemins,
           NULLIF(j.motottimetakendays, '') AS motottimetakendays, NULLIF(j.motottimetakenhours, '') AS motottimetakenhours,
           NULLIF(j.motottimetakenmins, '') AS motottimetakenmins, NULLIF(j.morootcauseid, '') AS morootcauseid, j.moremarks,
           db_general.fn_todate(j.machineupon) AS machineupon, j.machineupat, db_general.fn_todate(j.moclosedon) AS moclosedon, j.moclosedat,
           NULLIF(j.moclosedby, '') AS moclosedby, db_general.fn_todate(j.mocompletedon) AS mocompletedon, j.mocompletedat,
           NULLIF(j.hourslost, '') AS hourslost, db_general.fn_todate(j.nextmaintdate) AS nextmaintdate
      FROM JSON_TABLE(header_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', mostatusid VARCHAR(20) PATH '$.mostatusid', mostartdate VARCHAR(30) PATH '$.mostartdate',
             moenddate VARCHAR(30) PATH '$.moenddate', machinedowntimedays VARCHAR(20) PATH '$.machinedowntimedays',
             machinedowntimehours VARCHAR(20) PATH '$.machinedowntimehours', machinedowntimemins VARCHAR(20) PATH '$.machinedowntimemins',
             motottimetakendays VARCHAR(20) PATH '$.motottimetakendays', motottimetakenhours VARCHAR(20) PATH '$.motottimetakenhours',
             motottimetakenmins VARCHAR(20) PATH '$.motottimetakenmins', morootcauseid VARCHAR(20) PATH '$.morootcauseid', moremarks VARCHAR(1000) PATH '$.moremarks',
             machineupon VARCHAR(30) PATH '$.machineupon', machineupat VARCHAR(10) PATH '$.machineupat', moclosedon VARCHAR(30) PATH '$.moclosedon',
             moclosedat VARCHAR(10) PATH '$.moclosedat', moclosedby VARCHAR(20) PATH '$.moclosedby', mocompletedon VARCHAR(30) PATH '$.mocompletedon',
             mocompletedat VARCHAR(10) PATH '$.mocompletedat', hourslost VARCHAR(20) PATH '$.hourslost', nextmaintdate VARCHAR(30) PATH '$.nextmaintdate')) j;
  SELECT t.id INTO v_id FROM tmp_mo t LIMIT 1;
  IF NOT EXISTS (SELECT 1 FROM mo_header o WHERE o.id = v_id) THEN
    SELECT 0 AS id, 'Order not found' AS message;
  ELSE
    DELETE d FROM mo_detail d WHERE d.moid = v_id;
    INSERT INTO mo_detail (moid, moteamtype, moassignedteamid, mostartdate, mostarttime, moteamenddate, moteamendtime, molbr, moparts, mooutsidelbr, moteamremarks)
      SELECT v_id, j.moteamtype, NULLIF(j.moassignedteamid, ''), db_general.fn_todate(j.mostartdate), j.mostarttime, db_general.fn_todate(j.moteamenddate),
             j.moteamendtime, NULLIF(j.molbr, ''), NULLIF(j.moparts, ''), NULLIF(j.mooutsidelbr, ''), j.moteamremarks
        FROM JSON_TABLE(IFNULL(detail_tvp, '[]'), '$[*]' COLUMNS(moteamtype VARCHAR(10) PATH '$.moteamtype', moassignedteamid VARCHAR(20) PATH '$.moassignedteamid',
               mostartdate VARCHAR(30) PATH '$.mostartdate', mostarttime VARCHAR(10) PATH '$.mostarttime', moteamenddate VARCHAR(30) PATH '$.moteamenddate',
               moteamendtime VARCHAR(10) PATH '$.moteamendtime', molbr VARCHAR(20) PATH '$.molbr', moparts VARCHAR(20) PATH '$.moparts',
               mooutsidelbr VARCHAR(20) PATH '$.mooutsidelbr', moteamremarks VARCHAR(1000) PATH '$.moteamremarks')) j;
    DELETE p FROM mo_partsamtcalc p WHERE p.moid = v_id;
    INSERT INTO mo_partsamtcalc (moid, mtid, teamid, reqnid, itemid, consumedqty, itemrate, coid, boid)
      SELECT v_id, NULLIF(j.mtid, ''), NULLIF(j.teamid, ''), NULLIF(j.reqnid, ''), NULLIF(j.itemid, ''), NULLIF(j.consumedqty, ''), NULLIF(j.itemrate, ''),
             NULLIF(j.coid, ''), NULLIF(j.boid, '')
        FROM JSON_TABLE(IFNULL(partsamtcalc_tvp, '[]'), '$[*]' COLUMNS(mtid VARCHAR(20) PATH '$.mtid', teamid VARCHAR(20) PATH '$.teamid',
               reqnid VARCHAR(20) PATH '$.reqnid', itemid VARCHAR(20) PATH '$.itemid', consumedqty VARCHAR(20) PATH '$.consumedqty',
               itemrate VARCHAR(20) PATH '$.itemrate', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j
       WHERE IFNULL(j.itemid, '') <> '';
    UPDATE mo_header o JOIN tmp_mo t
       SET o.mostatusid = IFNULL(t.mostatusid, o.mostatusid), o.mostartdate = IFNULL(t.mostartdate, o.mostartdate), o.moenddate = IFNULL(t.moenddate, o.moenddate),
           o.machinedowntimedays = t.machinedowntimedays, o.machinedowntimehours = t.machinedowntimehours, o.machinedowntimemins = t.machinedowntimemins,
           o.motottimetakendays = t.motottimetakendays, o.motottimetakenhours = t.motottimetakenhours, o.motottimetakenmins = t.motottimetakenmins,
           o.morootcauseid = t.morootcauseid, o.moremarks = IFNULL(t.moremarks, o.moremarks), o.machineupon = t.machineupon, o.machineupat = t.machineupat,
           o.moclosedon = t.moclosedon, o.moclosedat = t.moclosedat, o.moclosedby = t.moclosedby, o.mocompletedon = t.mocompletedon,
           o.mocompletedat = t.mocompletedat, o.hourslost = t.hourslost, o.nextmaintdate = IFNULL(t.nextmaintdate, o.nextmaintdate),
           o.mototlbr = (SELECT SUM(d.molbr) FROM mo_detail d WHERE d.moid = v_id),
           o.mototoutsidelbr = (SELECT SUM(d.mooutsidelbr) FROM mo_detail d WHERE d.moid = v_id),
           o.mototparts = IFNULL((SELECT SUM(p.consumedqty * p.itemrate) FROM mo_partsamtcalc p WHERE p.moid = v_id),
                                 (SELECT SUM(d.moparts) FROM mo_detail d WHERE d.moid = v_id)),
           o.modifiedby = userid, o.modifiedon = NOW()
     WHERE o.id = v_id;
    IF (SELECT t.moclosedon FROM tmp_mo t LIMIT 1) IS NOT NULL THEN
      UPDATE mt_header h JOIN mo_header o ON o.mtid = h.id SET h.mtstatusid = 3 WHERE o.id = v_id;
      UPDATE db_masters.mst_machine m JOIN mt_header h ON h.mtassetid = m.id JOIN mo_header o ON o.mtid = h.id
         SET m.LastMaint = o.moclosedon, m.LastBDownMaint = IF(h.mttype = 'B', o.moclosedon, m.LastBDownMaint), m.NextMaint = IFNULL(o.nextmaintdate, m.NextMaint)
       WHERE o.id = v_id;
    END IF;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_mo;
END //

-- The order (every order when id is not given) with its ticket and machine; its team rows; its parts; the teams.
CREATE PROCEDURE pr_getmoprogressdata(coid INT, boid INT, id INT)
BEGIN
  SELECT o.*, t.mtno, t.mtdate, t.mttype, t.mtproblem, t.mtassetid, m.MachineName AS machine, tm.teamname
    FROM mo_header o JOIN mt_header t ON t.id = o.mtid LEFT JOIN db_masters.mst_machine m ON m.id = t.mtassetid LEFT JOIN mo_team tm ON tm.id = o.moassignedteamid
   WHERE IFNULL(id, 0) = 0 OR o.id = id ORDER BY o.id;
  SELECT d.*, tm.teamname FROM mo_detail d LEFT JOIN mo_team tm ON tm.id = d.moassignedteamid WHERE IFNULL(id, 0) = 0 OR d.moid = id ORDER BY d.moid, d.id;
  SELECT p.*, i.itemname, p.consumedqty * p.itemrate AS amount FROM mo_partsamtcalc p LEFT JOIN db_mm.itemmaster i ON i.id = p.itemid
   WHERE IFNULL(id, 0) = 0 OR p.moid = id ORDER BY p.moid, p.id;
  SELECT tm.id, tm.teamname, tm.teamleaderid, e.empname AS teamleader, tm.isactive FROM mo_team tm LEFT JOIN db_masters.employee e ON e.id = tm.teamleaderid ORDER BY tm.id;
END //

-- Each row of team_tvp: a new team (no id) or a change of the team with that id; a team needs a name that no other team has.
CREATE PROCEDURE pr_Savemoteam(userid INT, team_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_name VARCHAR(200); DECLARE v_leader INT; DECLARE v_active VARCHAR(10);
  SELECT NULLIF(j.id, ''), j.teamname, NULLIF(j.teamleaderid, ''), j.isactive INTO v_id, v_name, v_leader, v_active
    FROM JSON_TABLE(team_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', teamname VARCHAR(200) PATH '$.teamname', teamleaderid VARCHAR(20) PATH '$.teamleaderid',
           isactive VARCHAR(10) PATH '$.isactive')) j LIMIT 1;
  IF IFNULL(v_name, '') = '' THEN
    SELECT 0 AS id, 'Team name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM mo_team tm WHERE tm.teamname = v_name AND tm.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, 'Team name already exists' AS message;
  ELSEIF v_id IS NOT NULL THEN
    UPDATE mo_team tm SET tm.teamname = v_name, tm.teamleaderid = v_leader, tm.isactive = IFNULL(v_active, '1') NOT IN ('0', 'false'),
           tm.deactivatedby = IF(IFNULL(v_active, '1') IN ('0', 'false'), userid, NULL), tm.deactivatedon = IF(IFNULL(v_active, '1') IN ('0', 'false'), NOW(), NULL),
           tm.modifiedby = userid, tm.modifiedon = NOW()
     WHERE tm.id = v_id;
    SELECT v_id AS id, 'Updated successfully' AS message;
  ELSE
    INSERT INTO mo_team (teamname, teamleaderid, createdby) VALUES (v_name, v_leader, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
END //

CREATE PROCEDURE pr_gettemplatelist(coid INT, boid INT)
BEGIN
  SELECT t.id AS templateid, t.name, t.mccatgid, c.name AS mccatg, t.effectivefrom,
         (SELECT COUNT(*) FROM mt_template_activity a WHERE a.templateid = t.id) AS activities,
         (SELECT COUNT(*) FROM mt_machine_template mt WHERE mt.templateid = t.id) AS machines
    FROM mt_template t LEFT JOIN db_masters.mc_category c ON c.id = t.mccatgid ORDER BY t.name;
END //

-- The template (every template when id is not given); its activities; its machines.
CREATE PROCEDURE pr_gettemplatedata(coid INT, boid INT, id INT)
BEGIN
  SELECT t.id AS templateid, t.name, t.mccatgid, t.effectivefrom FROM mt_template t WHERE IFNULL(id, 0) = 0 OR t.id = id ORDER BY t.id;
  SELECT a.id, a.templateid, a.srno, a.activity FROM mt_template_activity a WHERE IFNULL(id, 0) = 0 OR a.templateid = id ORDER BY a.templateid, a.srno, a.id;
  SELECT mt.templateid, mt.machineid, m.MachineName AS machine, mt.mccatgid FROM mt_machine_template mt LEFT JOIN db_masters.mst_machine m ON m.id = mt.machineid
   WHERE IFNULL(id, 0) = 0 OR mt.templateid = id ORDER BY mt.templateid, mt.machineid;
END //

-- Insert or Update a template with its activities and machines (replaced on Update); a template needs a name that no other template has.
CREATE PROCEDURE pr_savetemplate(statementtype VARCHAR(20), userid INT, header_tvp LONGTEXT, detail_tvp LONGTEXT, machinetemplate_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_name VARCHAR(200); DECLARE v_catg INT; DECLARE v_from DATE;
  SELECT NULLIF(j.templateid, ''), j.name, NULLIF(j.mccatgid, ''), db_general.fn_todate(j.effectivefrom) INTO v_id, v_name, v_catg, v_from
    FROM JSON_TABLE(header_tvp, '$[*]' COLUMNS(templateid VARCHAR(20) PATH '$.templateid', name VARCHAR(200) PATH '$.name', mccatgid VARCHAR(20) PATH '$.mccatgid',
           effectivefrom VARCHAR(30) PATH '$.effectivefrom')) j LIMIT 1;
  IF IFNULL(v_name, '') = '' THEN
    SELECT 0 AS id, 'Template name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM mt_template t WHERE t.name = v_name AND t.id <> IFNULL(IF(statementtype = 'Update', v_id, 0), 0)) THEN
    SELECT 0 AS id, 'Template name already exists' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM mt_template t WHERE t.id = v_id) THEN
    SELECT 0 AS id, 'Template not found' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      UPDATE mt_template t SET t.name = v_name, t.mccatgid = v_catg, t.effectivefrom = v_from, t.modifiedby = userid, t.modifiedon = NOW() WHERE t.id = v_id;
    ELSE
      INSERT INTO mt_template (name, mccatgid, effectivefrom, createdby) VALUES (v_name, v_catg, v_from, userid);
      SET v_id = LAST_INSERT_ID();
    END IF;
    DELETE a FROM mt_template_activity a WHERE a.templateid = v_id;
    INSERT INTO mt_template_activity (templateid, srno, activity)
      SELECT v_id, NULLIF(j.srno, ''), j.activity
        FROM JSON_TABLE(IFNULL(detail_tvp, '[]'), '$[*]' COLUMNS(srno VARCHAR(20) PATH '$.srno', activity VARCHAR(500) PATH '$.activity')) j
       WHERE IFNULL(j.activity, '') <> '';
    DELETE mt FROM mt_machine_template mt WHERE mt.templateid = v_id;
    INSERT INTO mt_machine_template (templateid, machineid, mccatgid)
      SELECT v_id, j.machineid, IFNULL(NULLIF(j.mccatgid, ''), v_catg)
        FROM JSON_TABLE(IFNULL(machinetemplate_tvp, '[]'), '$[*]' COLUMNS(machineid VARCHAR(20) PATH '$.machineid', mccatgid VARCHAR(20) PATH '$.mccatgid')) j
       WHERE IFNULL(j.machineid, '') <> '';
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- The template to print for a machine: template with the machine, its activities, the machine's last orders.
CREATE PROCEDURE pr_printtemplatedata(templateid CHAR(20), machineid CHAR(20))
BEGIN
  SELECT t.id AS templateid, t.name, t.effectivefrom, c.name AS mccatg, m.id AS machineid, m.MachineName AS machine, m.MCSRNo, m.location, m.LastMaint, m.NextMaint
    FROM mt_template t LEFT JOIN db_masters.mc_category c ON c.id = t.mccatgid LEFT JOIN db_masters.mst_machine m ON m.id = machineid
   WHERE t.id = templateid;
  SELECT a.srno, a.activity FROM mt_template_activity a WHERE a.templateid = templateid ORDER BY a.srno, a.id;
  SELECT o.mono, o.modate, o.moclosedon, o.moremarks FROM mo_header o JOIN mt_header h ON h.id = o.mtid
   WHERE h.mtassetid = machineid ORDER BY o.id DESC LIMIT 5;
END //

-- The tickets of a machine in the dates (of a type) with their orders' times and costs; then the totals.
CREATE PROCEDURE pr_getmachinehistory(coid INT, boid INT, machineid INT, fromdate DATE, todate DATE, mttype CHAR(10))
BEGIN
  SELECT h.id, h.mtno, h.mtdate, h.mttype, h.mtproblem, h.mtstatusid, o.mono, o.modate, o.moclosedon, o.machinedowntimedays, o.machinedowntimehours,
         o.hourslost, o.mototlbr, o.mototparts, o.mototoutsidelbr, IFNULL(o.mototlbr, 0) + IFNULL(o.mototparts, 0) + IFNULL(o.mototoutsidelbr, 0) AS totalcost
    FROM mt_header h LEFT JOIN mo_header o ON o.mtid = h.id
   WHERE h.mtassetid = machineid AND (fromdate IS NULL OR h.mtdate >= fromdate) AND (todate IS NULL OR h.mtdate <= todate)
     AND (IFNULL(mttype, '') = '' OR h.mttype = mttype)
   ORDER BY h.mtdate, h.id;
  SELECT COUNT(h.id) AS tickets, SUM(IFNULL(o.hourslost, 0)) AS hourslost,
         SUM(IFNULL(o.mototlbr, 0) + IFNULL(o.mototparts, 0) + IFNULL(o.mototoutsidelbr, 0)) AS totalcost
    FROM mt_header h LEFT JOIN mo_header o ON o.mtid = h.id
   WHERE h.mtassetid = machineid AND (fromdate IS NULL OR h.mtdate >= fromdate) AND (todate IS NULL OR h.mtdate <= todate)
     AND (IFNULL(mttype, '') = '' OR h.mttype = mttype);
END //

-- Tickets (of a machine, type, department, dates) with their order's team rows; then the parts consumed on them.
CREATE PROCEDURE pr_getmachinehistorydetail(coid INT, boid INT, machineid INT, mttype INT, fromdate DATE, todate DATE, deptid INT)
BEGIN
  SELECT h.id, h.mtno, h.mtdate, h.mttype, h.mtassetid, m.MachineName AS machine, h.mtdeptid, h.mtproblem, o.mono, d.moteamtype, tm.teamname,
         d.mostartdate, d.moteamenddate, d.molbr, d.moparts, d.mooutsidelbr, d.moteamremarks
    FROM mt_header h LEFT JOIN db_masters.mst_machine m ON m.id = h.mtassetid LEFT JOIN mo_header o ON o.mtid = h.id
         LEFT JOIN mo_detail d ON d.moid = o.id LEFT JOIN mo_team tm ON tm.id = d.moassignedteamid
   WHERE (IFNULL(machineid, 0) = 0 OR h.mtassetid = machineid) AND (IFNULL(mttype, 0) = 0 OR h.mttype = mttype)
     AND (IFNULL(deptid, 0) = 0 OR h.mtdeptid = deptid) AND (fromdate IS NULL OR h.mtdate >= fromdate) AND (todate IS NULL OR h.mtdate <= todate)
   ORDER BY h.mtdate, h.id, d.id;
  SELECT h.mtno, o.mono, p.itemid, i.itemname, p.consumedqty, p.itemrate, p.consumedqty * p.itemrate AS amount
    FROM mo_partsamtcalc p JOIN mo_header o ON o.id = p.moid JOIN mt_header h ON h.id = o.mtid LEFT JOIN db_mm.itemmaster i ON i.id = p.itemid
   WHERE (IFNULL(machineid, 0) = 0 OR h.mtassetid = machineid) AND (IFNULL(mttype, 0) = 0 OR h.mttype = mttype)
     AND (IFNULL(deptid, 0) = 0 OR h.mtdeptid = deptid) AND (fromdate IS NULL OR h.mtdate >= fromdate) AND (todate IS NULL OR h.mtdate <= todate)
   ORDER BY h.mtdate, p.id;
END //

-- Ticket register: the tickets of the dates and type; type P pending (not closed), C closed, else all.
CREATE PROCEDURE pr_report__mtregister(coid INT, boid INT, type VARCHAR(20), mttype VARCHAR(20), fromdate DATE, todate DATE)
BEGIN
  SELECT h.id, h.mtno, h.mtdate, h.mttime, h.mttype, h.mtassetid, m.MachineName AS machine, d.name AS department, h.mtproblem, h.mtpriorityid, h.mtstatusid,
         o.mono, o.moclosedon
    FROM mt_header h LEFT JOIN db_masters.mst_machine m ON m.id = h.mtassetid LEFT JOIN db_masters.department d ON d.id = h.mtdeptid
         LEFT JOIN mo_header o ON o.mtid = h.id
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (fromdate IS NULL OR h.mtdate >= fromdate) AND (todate IS NULL OR h.mtdate <= todate)
     AND (IFNULL(mttype, '') IN ('', '0') OR h.mttype = mttype)
     AND (IFNULL(type, '') NOT IN ('P', 'C') OR (type = 'P' AND IFNULL(h.mtstatusid, 1) <> 3) OR (type = 'C' AND h.mtstatusid = 3))
   ORDER BY h.mtdate, h.id;
END //

-- Order register: the orders of the dates (order date) and ticket type; type P pending (not closed), C closed, else all.
CREATE PROCEDURE pr_report__moregister(coid INT, boid INT, type VARCHAR(20), mttype VARCHAR(20), fromdate DATE, todate DATE)
BEGIN
  SELECT o.id, o.mono, o.modate, o.mostatusid, h.mtno, h.mttype, m.MachineName AS machine, tm.teamname, o.mostartdate, o.moenddate, o.moclosedon,
         o.mototlbr, o.mototparts, o.mototoutsidelbr, IFNULL(o.mototlbr, 0) + IFNULL(o.mototparts, 0) + IFNULL(o.mototoutsidelbr, 0) AS totalcost, o.hourslost
    FROM mo_header o JOIN mt_header h ON h.id = o.mtid LEFT JOIN db_masters.mst_machine m ON m.id = h.mtassetid LEFT JOIN mo_team tm ON tm.id = o.moassignedteamid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (fromdate IS NULL OR o.modate >= fromdate) AND (todate IS NULL OR o.modate <= todate)
     AND (IFNULL(mttype, '') IN ('', '0') OR h.mttype = mttype)
     AND (IFNULL(type, '') NOT IN ('P', 'C') OR (type = 'P' AND o.moclosedon IS NULL) OR (type = 'C' AND o.moclosedon IS NOT NULL))
   ORDER BY o.modate, o.id;
END //

-- Preventive maintenance of a machine (all machines for 0) in the dates: each preventive ticket with the days between due and done.
CREATE PROCEDURE pr_report_preventivemaintenance(coid INT, boid INT, machineid INT, fromdate DATE, todate DATE, type VARCHAR(20))
BEGIN
  SELECT h.mtassetid AS machineid, m.MachineName AS machine, h.id, h.mtno, h.mtdate, h.mtduedate, h.mttempid, tp.name AS template, o.mono, o.moclosedon,
         DATEDIFF(o.moclosedon, h.mtduedate) AS delaydays, o.nextmaintdate, h.mtstatusid
    FROM mt_header h LEFT JOIN db_masters.mst_machine m ON m.id = h.mtassetid LEFT JOIN mt_template tp ON tp.id = h.mttempid LEFT JOIN mo_header o ON o.mtid = h.id
   WHERE h.mttype = 'P' AND (IFNULL(machineid, 0) = 0 OR h.mtassetid = machineid)
     AND (fromdate IS NULL OR IFNULL(h.mtduedate, h.mtdate) >= fromdate) AND (todate IS NULL OR IFNULL(h.mtduedate, h.mtdate) <= todate)
     AND (IFNULL(type, '') NOT IN ('P', 'C') OR (type = 'P' AND o.moclosedon IS NULL) OR (type = 'C' AND o.moclosedon IS NOT NULL))
   ORDER BY h.mtassetid, IFNULL(h.mtduedate, h.mtdate);
END //

-- The preventive tickets due in the dates and not closed, with their machine and template.
CREATE PROCEDURE pr_getpreventivemaintlist(coid INT, boid INT, fromdate DATE, todate DATE)
BEGIN
  SELECT h.id, h.mtno, h.mtdate, h.mtduedate, h.mtassetid AS machineid, m.MachineName AS machine, h.mttempid, tp.name AS template, h.mtstatusid, o.mono
    FROM mt_header h LEFT JOIN db_masters.mst_machine m ON m.id = h.mtassetid LEFT JOIN mt_template tp ON tp.id = h.mttempid LEFT JOIN mo_header o ON o.mtid = h.id
   WHERE h.mttype = 'P' AND IFNULL(h.mtstatusid, 1) <> 3
     AND (fromdate IS NULL OR IFNULL(h.mtduedate, h.mtdate) >= fromdate) AND (todate IS NULL OR IFNULL(h.mtduedate, h.mtdate) <= todate)
   ORDER BY IFNULL(h.mtduedate, h.mtdate), h.id;
END //

-- maintenanceorder.getmodata: the order of id with its ticket; its team rows; its parts.
CREATE PROCEDURE pr_getmodata(coid INT, boid INT, id INT)
BEGIN
  SELECT o.*, h.mtno, h.mtdate, h.mtproblem, h.mtassetid, m.MachineName AS machine
    FROM mo_header o JOIN mt_header h ON h.id = o.mtid LEFT JOIN db_masters.mst_machine m ON m.id = h.mtassetid WHERE o.id = id;
  SELECT d.* FROM mo_detail d WHERE d.moid = id ORDER BY d.id;
  SELECT p.* FROM mo_partsamtcalc p WHERE p.moid = id ORDER BY p.id;
END //

-- maintenanceorder.commonapimo: the tickets without an order, templates, teams, employees.
CREATE PROCEDURE pr_commonapimo(coid INT, boid INT, fyid INT)
BEGIN
  SELECT h.id, h.mtno, h.mtdate, h.mtassetid, m.MachineName AS machine, h.mtproblem
    FROM mt_header h LEFT JOIN db_masters.mst_machine m ON m.id = h.mtassetid WHERE h.mtmoid IS NULL ORDER BY h.id;
  SELECT t.id, t.name FROM mt_template t ORDER BY t.name;
  SELECT tm.id, tm.teamname AS name, tm.teamleaderid FROM mo_team tm WHERE tm.isactive = 1 ORDER BY tm.teamname;
  SELECT e.id, e.empname AS name, e.deptid FROM db_masters.employee e ORDER BY e.empname;
END //

DELIMITER ;
