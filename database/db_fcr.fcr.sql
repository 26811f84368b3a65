-- db_fcr, customer complaints (FCR): the complaint (fcrcomplaint) with the problems the customer reports (fcrcomplaintdtl, rows of the
-- problemfound model) and the dies it concerns (fcrcomplaintdie), its follow-ups, its closure (problems found, closure report, departments),
-- and the FCR masters (call types, problems, action taken, equipment types, ...: one table, by type; refid names a parent master).
-- Customers are db_masters.party of type C, users db_general.users, departments db_masters.department, items db_mm.itemmaster.
-- Status: Open until closed, then Closed.

CREATE TABLE fcrmasters (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, refid INT, type VARCHAR(50) NOT NULL, coid INT, boid INT,
  isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE fcrcomplaint (id INT AUTO_INCREMENT PRIMARY KEY, callno VARCHAR(50), calltypeid INT, calldate DATE, calltime VARCHAR(20), custid INT,
  contactperson VARCHAR(200), phone VARCHAR(50), remarks VARCHAR(1000), ActiontakenId INT, fwdto INT, fwdfor VARCHAR(500), fwdby INT,
  attime VARCHAR(20), atdate DATE, status VARCHAR(20), isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  modifiedby INT, modifiedon DATETIME, coid INT, boid INT, fyid INT, equipmenttypeid INT, billinginfo VARCHAR(500), tobeattendedby INT,
  targetdate DATE, eqptsupplieddate DATE, eqpterectedby VARCHAR(200), closedonphone TINYINT(1));
CREATE TABLE fcrcomplaintdtl (id INT AUTO_INCREMENT PRIMARY KEY, fcrid INT NOT NULL, problemid INT, coid INT, boid INT);
CREATE TABLE fcrcomplaintdie (id INT AUTO_INCREMENT PRIMARY KEY, hdrid INT NOT NULL, itemid INT, ldid INT, thicknesid INT, counterangel VARCHAR(50),
  innerline VARCHAR(50), outerline VARCHAR(50), drawingno VARCHAR(100), blankno VARCHAR(100), noofline VARCHAR(50), fittingid INT,
  feedformulationid INT, formulationremarks VARCHAR(500), ringstatus VARCHAR(100), totaltonnage VARCHAR(50), rollshellstatus VARCHAR(100),
  delivereddate DATE, dispatchdate DATE, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, holesizeid INT, itemcatg VARCHAR(50));
CREATE TABLE fcrfollowup (id INT AUTO_INCREMENT PRIMARY KEY, fcrid INT NOT NULL, followupdate DATE, followuptime VARCHAR(20), nextfollowupdate DATE,
  remarks VARCHAR(1000), coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE fcrproblemfound (id INT AUTO_INCREMENT PRIMARY KEY, fcrid INT NOT NULL, problemfoundid INT, coid INT, boid INT);
CREATE TABLE fcrclosure (id INT AUTO_INCREMENT PRIMARY KEY, fcrid INT NOT NULL, calltypeid INT, attendedby INT, dateofreachingsite DATE,
  timeofreachingsite VARCHAR(20), dateofreturning DATE, closedonphone TINYINT(1), recommendedsolution VARCHAR(1000), closureremarks VARCHAR(1000),
  actiontaken VARCHAR(1000), closedby INT, closedon DATE);
CREATE TABLE fcrclosuredept (id INT AUTO_INCREMENT PRIMARY KEY, fcrid INT NOT NULL, deptid INT NOT NULL);

DELIMITER //

-- The complaint screen's lists: the FCR masters (by type), customers, users, departments, items.
CREATE PROCEDURE pr_commonapifcr(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT m.id, m.name, m.refid, m.type FROM fcrmasters m WHERE m.isactive = 1 AND (IFNULL(coid, 0) = 0 OR m.coid = coid) ORDER BY m.type, m.name;
  SELECT p.id, p.name, p.mobile_number, p.phone_number, p.address1 FROM db_masters.party p
   WHERE p.partytype = 'C' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT u.id, IFNULL(u.name, u.username) AS name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.id;
  SELECT d.id, d.name FROM db_masters.department d WHERE d.isactive = 1 AND (IFNULL(coid, 0) = 0 OR d.coid = coid) ORDER BY d.name;
  SELECT i.id, i.itemcode, i.itemname FROM db_mm.itemmaster i WHERE i.isactive = 1 ORDER BY i.itemname;
END //

-- Insert (a blank callno becomes FCR/<id>), Update or Delete a complaint with its problems and dies; answers id, callno and a message.
-- No customer, an unknown complaint or a call number already used answers id 0.
CREATE PROCEDURE pr_savefcr(statementtype VARCHAR(20), hdrcomplaint LONGTEXT, dtlcomplaint LONGTEXT, diedata LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_fcr AS
    SELECT NULLIF(j.id, '') AS id, j.callno, NULLIF(j.calltypeid, '') AS calltypeid, db_general.fn_todate(j.calldate) AS calldate, j.calltime,
           NULLIF(j.custid, '') AS custid, j.contactperson, j.phone, j.remarks, NULLIF(j.ActiontakenId, '') AS ActiontakenId,
           NULLIF(j.fwdto, '') AS fwdto, j.fwdfor, NULLIF(j.fwdby, '') AS fwdby, j.attime, db_general.fn_todate(j.atdate) AS atdate,
           IFNULL(NULLIF(j.status, ''), 'Open') AS status, NULLIF(j.createdby, '') AS createdby, NULLIF(j.coid, '') AS coid,
           NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid, NULLIF(j.equipmenttypeid, '') AS equipmenttypeid, j.billinginfo,
           NULLIF(j.tobeattendedby, '') AS tobeattendedby, db_general.fn_todate(j.targetdate) AS targetdate,
           db_general.fn_todate(j.eqptsupplieddate) AS eqptsupplieddate, j.eqpterectedby, j.closedonphone IN ('1', 'true') AS closedonphone
      FROM JSON_TABLE(hdrcomplaint, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', callno VARCHAR(50) PATH '$.callno', calltypeid VARCHAR(20) PATH '$.calltypeid',
             calldate VARCHAR(30) PATH '$.calldate', calltime VARCHAR(20) PATH '$.calltime', custid VARCHAR(20) PATH '$.custid',
             contactperson VARCHAR(200) PATH '$.contactperson', phone VARCHAR(50) PATH '$.phone', remarks VARCHAR(1000) PATH '$.remarks',
             ActiontakenId VARCHAR(20) PATH '$.ActiontakenId', fwdto VARCHAR(20) PATH '$.fwdto', fwdfor VARCHAR(500) PATH '$.fwdfor',
             fwdby VARCHAR(20) PATH '$.fwdby', attime VARCHAR(20) PATH '$.attime', atdate VARCHAR(30) PATH '$.atdate',
             status VARCHAR(20) PATH '$.status', createdby VARCHAR(20) PATH '$.createdby', coid VARCHAR(20) PATH '$.coid',
             boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid', equipmenttypeid VARCHAR(20) PATH '$.equipmenttypeid',
             billinginfo VARCHAR(500) PATH '$.billinginfo', tobeattendedby VARCHAR(20) PATH '$.tobeattendedby',
             targetdate VARCHAR(30) PATH '$.targetdate', eqptsupplieddate VARCHAR(30) PATH '$.eqptsupplieddate',
             eqpterectedby VARCHAR(200) PATH '$.eqpterectedby', closedonphone VARCHAR(10) PATH '$.closedonphone')) j;
  SELECT t.id INTO v_id FROM tmp_fcr t LIMIT 1;
  IF statementtype NOT IN ('Insert', 'Update', 'Delete') THEN
    SELECT 0 AS id, '' AS callno, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF statementtype <> 'Insert' AND NOT EXISTS (SELECT 1 FROM fcrcomplaint c WHERE c.id = v_id) THEN
    SELECT 0 AS id, '' AS callno, 'Complaint not found' AS message;
  ELSEIF statementtype = 'Delete' THEN
    UPDATE fcrcomplaint c SET c.isactive = 0, c.modifiedon = NOW() WHERE c.id = v_id;
    SELECT v_id AS id, (SELECT c.callno FROM fcrcomplaint c WHERE c.id = v_id) AS callno, 'Deleted successfully' AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_fcr t WHERE t.custid IS NOT NULL) THEN
    SELECT 0 AS id, '' AS callno, 'A customer is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_fcr t JOIN fcrcomplaint c ON c.callno = t.callno AND c.coid <=> t.coid AND c.id <> IFNULL(v_id, 0)
                  WHERE IFNULL(t.callno, '') <> '') THEN
    SELECT 0 AS id, '' AS callno, 'Call number already exists' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO fcrcomplaint (createdby) SELECT t.createdby FROM tmp_fcr t LIMIT 1;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE fcrcomplaint c JOIN tmp_fcr t SET c.modifiedby = t.createdby, c.modifiedon = NOW() WHERE c.id = v_id;
    END IF;
    UPDATE fcrcomplaint c JOIN tmp_fcr t
       SET c.callno = IFNULL(NULLIF(t.callno, ''), IFNULL(c.callno, CONCAT('FCR/', v_id))), c.calltypeid = t.calltypeid, c.calldate = t.calldate,
           c.calltime = t.calltime, c.custid = t.custid, c.contactperson = t.contactperson, c.phone = t.phone, c.remarks = t.remarks,
           c.ActiontakenId = t.ActiontakenId, c.fwdto = t.fwdto, c.fwdfor = t.fwdfor, c.fwdby = t.fwdby, c.attime = t.attime, c.atdate = t.atdate,
           c.status = t.status, c.coid = t.coid, c.boid = t.boid, c.fyid = t.fyid, c.equipmenttypeid = t.equipmenttypeid,
           c.billinginfo = t.billinginfo, c.tobeattendedby = t.tobeattendedby, c.targetdate = t.targetdate,
           c.eqptsupplieddate = t.eqptsupplieddate, c.eqpterectedby = t.eqpterectedby, c.closedonphone = t.closedonphone
     WHERE c.id = v_id;
    DELETE d FROM fcrcomplaintdtl d WHERE d.fcrid = v_id;
    DELETE e FROM fcrcomplaintdie e WHERE e.hdrid = v_id;
    INSERT INTO fcrcomplaintdtl (fcrid, problemid, coid, boid)
      SELECT v_id, NULLIF(j.problemfoundid, ''), NULLIF(j.coid, ''), NULLIF(j.boid, '')
        FROM JSON_TABLE(IFNULL(dtlcomplaint, '[]'), '$[*]' COLUMNS(
               problemfoundid VARCHAR(20) PATH '$.problemfoundid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j;
    INSERT INTO fcrcomplaintdie (hdrid, itemid, ldid, thicknesid, counterangel, innerline, outerline, drawingno, blankno, noofline, fittingid,
                                 feedformulationid, formulationremarks, ringstatus, totaltonnage, rollshellstatus, delivereddate, dispatchdate,
                                 createdby, holesizeid, itemcatg)
      SELECT v_id, NULLIF(j.itemid, ''), NULLIF(j.ldid, ''), NULLIF(j.thicknesid, ''), j.counterangel, j.innerline, j.outerline, j.drawingno,
             j.blankno, j.noofline, NULLIF(j.fittingid, ''), NULLIF(j.feedformulationid, ''), j.formulationremarks, j.ringstatus, j.totaltonnage,
             j.rollshellstatus, db_general.fn_todate(j.delivereddate), db_general.fn_todate(j.dispatchdate), NULLIF(j.createdby, ''),
             NULLIF(j.holesizeid, ''), j.itemcatg
        FROM JSON_TABLE(IFNULL(diedata, '[]'), '$[*]' COLUMNS(
               itemid VARCHAR(20) PATH '$.itemid', ldid VARCHAR(20) PATH '$.ldid', thicknesid VARCHAR(20) PATH '$.thicknesid',
               counterangel VARCHAR(50) PATH '$.counterangel', innerline VARCHAR(50) PATH '$.innerline', outerline VARCHAR(50) PATH '$.outerline',
               drawingno VARCHAR(100) PATH '$.drawingno', blankno VARCHAR(100) PATH '$.blankno', noofline VARCHAR(50) PATH '$.noofline',
               fittingid VARCHAR(20) PATH '$.fittingid', feedformulationid VARCHAR(20) PATH '$.feedformulationid',
               formulationremarks VARCHAR(500) PATH '$.formulationremarks', ringstatus VARCHAR(100) PATH '$.ringstatus',
               totaltonnage VARCHAR(50) PATH '$.totaltonnage', rollshellstatus VARCHAR(100) PATH '$.rollshellstatus',
               delivereddate VARCHAR(30) PATH '$.delivereddate', dispatchdate VARCHAR(30) PATH '$.dispatchdate',
               createdby VARCHAR(20) PATH '$.createdby', holesizeid VARCHAR(20) PATH '$.holesizeid', itemcatg VARCHAR(50) PATH '$.itemcatg')) j;
    SELECT v_id AS id, (SELECT c.callno FROM fcrcomplaint c WHERE c.id = v_id) AS callno,
           IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_fcr;
END //

-- Closes the complaint that the problem-found rows name (fcrid): the problems found, the closure report and the departments
-- (comma-separated ids) replace those saved before, and the complaint becomes Closed. No complaint named answers id 0.
CREATE PROCEDURE pr_closefcr(statementtype VARCHAR(20), problemfound LONGTEXT, closurereport LONGTEXT, departmentids VARCHAR(1000))
BEGIN
  DECLARE v_id INT;
  SELECT NULLIF(j.fcrid, '') INTO v_id FROM JSON_TABLE(IFNULL(problemfound, '[]'), '$[*]' COLUMNS(fcrid VARCHAR(20) PATH '$.fcrid')) j
   WHERE IFNULL(j.fcrid, '') <> '' LIMIT 1;
  IF NOT EXISTS (SELECT 1 FROM fcrcomplaint c WHERE c.id = v_id AND c.isactive = 1) THEN
    SELECT 0 AS id, 'Complaint not found' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update', 'Close') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    DELETE p FROM fcrproblemfound p WHERE p.fcrid = v_id;
    DELETE r FROM fcrclosure r WHERE r.fcrid = v_id;
    DELETE d FROM fcrclosuredept d WHERE d.fcrid = v_id;
    INSERT INTO fcrproblemfound (fcrid, problemfoundid, coid, boid)
      SELECT v_id, NULLIF(j.problemfoundid, ''), NULLIF(j.coid, ''), NULLIF(j.boid, '')
        FROM JSON_TABLE(problemfound, '$[*]' COLUMNS(
               problemfoundid VARCHAR(20) PATH '$.problemfoundid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j
       WHERE IFNULL(j.problemfoundid, '') <> '';
    INSERT INTO fcrclosure (fcrid, calltypeid, attendedby, dateofreachingsite, timeofreachingsite, dateofreturning, closedonphone,
                            recommendedsolution, closureremarks, actiontaken, closedby, closedon)
      SELECT v_id, NULLIF(j.calltypeid, ''), NULLIF(j.attendedby, ''), db_general.fn_todate(j.dateofreachingsite), j.timeofreachingsite,
             db_general.fn_todate(j.dateofreturning), j.closedonphone IN ('1', 'true'), j.recommendedsolution, j.closureremarks, j.actiontaken,
             NULLIF(j.closedby, ''), IFNULL(db_general.fn_todate(j.closedon), CURDATE())
        FROM JSON_TABLE(IFNULL(closurereport, '[]'), '$[*]' COLUMNS(
               calltypeid VARCHAR(20) PATH '$.calltypeid', attendedby VARCHAR(20) PATH '$.attendedby',
               dateofreachingsite VARCHAR(30) PATH '$.dateofreachingsite', timeofreachingsite VARCHAR(20) PATH '$.timeofreachingsite',
               dateofreturning VARCHAR(30) PATH '$.dateofreturning', closedonphone VARCHAR(10) PATH '$.closedonphone',
               recommendedsolution VARCHAR(1000) PATH '$.recommendedsolution', closureremarks VARCHAR(1000) PATH '$.closureremarks',
               actiontaken VARCHAR(1000) PATH '$.actiontaken', closedby VARCHAR(20) PATH '$.closedby', closedon VARCHAR(30) PATH '$.closedon')) j;
    INSERT INTO fcrclosuredept (fcrid, deptid)
      SELECT v_id, j.deptid FROM JSON_TABLE(CONCAT('[', IFNULL(NULLIF(TRIM(departmentids), ''), ''), ']'), '$[*]' COLUMNS(deptid INT PATH '$')) j;
    UPDATE fcrcomplaint c SET c.status = 'Closed', c.modifiedby = (SELECT r.closedby FROM fcrclosure r WHERE r.fcrid = v_id LIMIT 1),
           c.modifiedon = NOW() WHERE c.id = v_id;
    SELECT v_id AS id, 'Complaint closed' AS message;
  END IF;
END //

-- A page of the complaints (call number, customer, contact or phone LIKE search; filter = status, blank or All for every one;
-- userid = created by, forwarded to or to be attended by), with the last and next follow-up; then the total count.
CREATE PROCEDURE pr_getFcrComplaintlist(PageNumber INT, Pagesize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), filter VARCHAR(20),
                                        userid INT, search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id, c.callno, c.calldate, c.calltime, c.calltypeid, t.name AS calltype, c.custid, p.name AS customername,
         c.contactperson, c.phone, c.remarks, c.equipmenttypeid, e.name AS equipmenttype, c.tobeattendedby,
         IFNULL(u.name, u.username) AS tobeattendedbyname, c.targetdate, c.status,
         (SELECT MAX(f.followupdate) FROM fcrfollowup f WHERE f.fcrid = c.id) AS lastfollowupdate,
         (SELECT f.nextfollowupdate FROM fcrfollowup f WHERE f.fcrid = c.id ORDER BY f.id DESC LIMIT 1) AS nextfollowupdate
    FROM fcrcomplaint c LEFT JOIN db_masters.party p ON p.id = c.custid LEFT JOIN fcrmasters t ON t.id = c.calltypeid
         LEFT JOIN fcrmasters e ON e.id = c.equipmenttypeid LEFT JOIN db_general.users u ON u.id = c.tobeattendedby
   WHERE c.isactive = 1 AND (IFNULL(coid, 0) = 0 OR c.coid = coid) AND (IFNULL(boid, 0) = 0 OR c.boid = boid)
     AND (IFNULL(filter, '') IN ('', 'All') OR c.status = filter)
     AND (IFNULL(userid, 0) = 0 OR c.createdby = userid OR c.fwdto = userid OR c.tobeattendedby = userid)
     AND (IFNULL(search, '') = '' OR c.callno LIKE CONCAT('%', search, '%') OR p.name LIKE CONCAT('%', search, '%')
          OR c.contactperson LIKE CONCAT('%', search, '%') OR c.phone LIKE CONCAT('%', search, '%'))
   ORDER BY IF(IFNULL(sortorder, 'desc') = 'desc', IF(sort = 'callno', c.callno, IF(sort = 'calldate', c.calldate, IF(sort = 'customername', p.name,
              LPAD(c.id, 10, '0')))), NULL) DESC,
            IF(sort = 'callno', c.callno, IF(sort = 'calldate', c.calldate, IF(sort = 'customername', p.name, LPAD(c.id, 10, '0'))))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The complaint; its problems; its dies; its follow-ups; the problems found, the closure report and the departments of its closure.
CREATE PROCEDURE pr_getfcrdata(coid INT, boid INT, fcrid INT)
BEGIN
  SELECT c.*, p.name AS customername, t.name AS calltype, e.name AS equipmenttype FROM fcrcomplaint c LEFT JOIN db_masters.party p ON p.id = c.custid
         LEFT JOIN fcrmasters t ON t.id = c.calltypeid LEFT JOIN fcrmasters e ON e.id = c.equipmenttypeid WHERE c.id = fcrid;
  SELECT d.id, d.fcrid, d.problemid AS problemfoundid, m.name AS problem FROM fcrcomplaintdtl d LEFT JOIN fcrmasters m ON m.id = d.problemid
   WHERE d.fcrid = fcrid ORDER BY d.id;
  SELECT e.*, i.itemname FROM fcrcomplaintdie e LEFT JOIN db_mm.itemmaster i ON i.id = e.itemid WHERE e.hdrid = fcrid ORDER BY e.id;
  SELECT f.id, f.fcrid, f.followupdate, f.followuptime, f.nextfollowupdate, f.remarks, f.createdby FROM fcrfollowup f WHERE f.fcrid = fcrid ORDER BY f.id;
  SELECT p.id, p.fcrid, p.problemfoundid, m.name AS problem FROM fcrproblemfound p LEFT JOIN fcrmasters m ON m.id = p.problemfoundid
   WHERE p.fcrid = fcrid ORDER BY p.id;
  SELECT r.*, IFNULL(u.name, u.username) AS attendedbyname FROM fcrclosure r LEFT JOIN db_general.users u ON u.id = r.attendedby WHERE r.fcrid = fcrid;
  SELECT d.deptid, m.name AS department FROM fcrclosuredept d LEFT JOIN db_masters.department m ON m.id = d.deptid WHERE d.fcrid = fcrid ORDER BY d.id;
END //

-- What happened to the complaint, in order: registered, each follow-up, closed; then the customer's other complaints.
CREATE PROCEDURE pr_getfcrcomplaintHistory(coid INT, boid INT, complaint INT)
BEGIN
  SELECT h.dated, h.event, h.remarks, h.nextfollowupdate FROM (
    SELECT c.calldate AS dated, 0 AS seq, 'Registered' AS event, c.remarks, NULL AS nextfollowupdate FROM fcrcomplaint c WHERE c.id = complaint
    UNION ALL
    SELECT f.followupdate, f.id, 'Follow-up', f.remarks, f.nextfollowupdate FROM fcrfollowup f WHERE f.fcrid = complaint
    UNION ALL
    SELECT r.closedon, 2147483647, 'Closed', r.closureremarks, NULL FROM fcrclosure r WHERE r.fcrid = complaint) h
   ORDER BY h.dated, h.seq;
  SELECT o.id, o.callno, o.calldate, o.status, o.remarks FROM fcrcomplaint c JOIN fcrcomplaint o ON o.custid = c.custid AND o.id <> c.id AND o.isactive = 1
   WHERE c.id = complaint ORDER BY o.calldate DESC, o.id DESC;
END //

-- The complaint register between the dates (on calldate; type = status, blank or All for every one): each complaint with its problems,
-- its closure and the days it took; then the counts of open and closed ones.
CREATE PROCEDURE report_fcrregister(coid INT, boid INT, type VARCHAR(20), fromdate DATE, todate DATE)
BEGIN
  CREATE TEMPORARY TABLE tmp_register AS
    SELECT c.id, c.callno, c.calldate, c.calltime, p.name AS customername, t.name AS calltype, e.name AS equipmenttype, c.contactperson, c.phone,
           (SELECT GROUP_CONCAT(m.name ORDER BY d.id SEPARATOR ', ') FROM fcrcomplaintdtl d JOIN fcrmasters m ON m.id = d.problemid
             WHERE d.fcrid = c.id) AS problems,
           c.status, r.closedon, IFNULL(u.name, u.username) AS attendedby, r.actiontaken, r.closureremarks, DATEDIFF(r.closedon, c.calldate) AS daystoclose
      FROM fcrcomplaint c LEFT JOIN db_masters.party p ON p.id = c.custid LEFT JOIN fcrmasters t ON t.id = c.calltypeid
           LEFT JOIN fcrmasters e ON e.id = c.equipmenttypeid LEFT JOIN fcrclosure r ON r.fcrid = c.id LEFT JOIN db_general.users u ON u.id = r.attendedby
     WHERE c.isactive = 1 AND (IFNULL(coid, 0) = 0 OR c.coid = coid) AND (IFNULL(boid, 0) = 0 OR c.boid = boid)
       AND (IFNULL(type, '') IN ('', 'All') OR c.status = type)
       AND (fromdate IS NULL OR c.calldate >= fromdate) AND (todate IS NULL OR c.calldate <= todate);
  SELECT r.* FROM tmp_register r ORDER BY r.calldate, r.id;
  SELECT COUNT(*) AS total, CAST(IFNULL(SUM(r.status = 'Closed'), 0) AS SIGNED) AS closed, CAST(IFNULL(SUM(r.status <> 'Closed'), 0) AS SIGNED) AS open
    FROM tmp_register r;
  DROP TEMPORARY TABLE tmp_register;
END //

-- Insert, Update or Delete an FCR master of a type; a blank name or a name its type already has answers id 0.
CREATE PROCEDURE pr_Savemasters(name VARCHAR(200), refid INT, type VARCHAR(50), coid INT, boid INT, userid BIGINT, id INT, statementtype VARCHAR(20))
BEGIN
  DECLARE v_n INT;
  IF statementtype = 'Delete' THEN
    UPDATE fcrmasters m SET m.isactive = 0, m.modifiedby = userid, m.modifiedon = NOW() WHERE m.id = id;
    SET v_n = ROW_COUNT();
    SELECT IF(v_n > 0, id, 0) AS id, IF(v_n > 0, 'Deleted successfully', 'Master not found') AS message;
  ELSEIF IFNULL(TRIM(name), '') = '' OR IFNULL(type, '') = '' THEN
    SELECT 0 AS id, 'A name and a type are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM fcrmasters m WHERE m.type = type AND m.name = TRIM(name) AND m.isactive = 1 AND m.coid <=> coid AND m.id <> IFNULL(id, 0)) THEN
    SELECT 0 AS id, 'Already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO fcrmasters (name, refid, type, coid, boid, createdby) VALUES (TRIM(name), NULLIF(refid, 0), type, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM fcrmasters m WHERE m.id = id) THEN
    UPDATE fcrmasters m SET m.name = TRIM(name), m.refid = NULLIF(refid, 0), m.type = type, m.modifiedby = userid, m.modifiedon = NOW() WHERE m.id = id;
    SELECT id AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, IF(statementtype = 'Update', 'Master not found', CONCAT('Unknown statement type ', statementtype)) AS message;
  END IF;
END //

-- A page of the FCR masters of a type (one by id when given; under the parent that descriptionid, productid or typid names when given),
-- with the parent's name; then the total count.
CREATE PROCEDURE pr_getmastersList(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), id INT, type VARCHAR(50),
                                   descriptionid INT, productid INT, typid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  DECLARE v_ref INT DEFAULT COALESCE(NULLIF(descriptionid, 0), NULLIF(productid, 0), NULLIF(typid, 0));
  SELECT SQL_CALC_FOUND_ROWS m.id, m.name, m.refid, r.name AS refname, m.type, m.isactive, m.createdby, m.createdon
    FROM fcrmasters m LEFT JOIN fcrmasters r ON r.id = m.refid
   WHERE m.isactive = 1 AND (IFNULL(coid, 0) = 0 OR m.coid = coid) AND (IFNULL(type, '') = '' OR m.type = type)
     AND (IFNULL(id, 0) = 0 OR m.id = id) AND (v_ref IS NULL OR m.refid = v_ref)
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', m.name, LPAD(m.id, 10, '0')), NULL) DESC, IF(sort = 'name', m.name, LPAD(m.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A follow-up of an open complaint; answers its id and a message (an unknown or closed complaint answers id 0).
CREATE PROCEDURE pr_SaveFCRFollowup(followupdate VARCHAR(30), followuptime VARCHAR(20), nextfollowupdate VARCHAR(30), remarks VARCHAR(1000),
                                    coid INT, boid INT, userid BIGINT, fcrid BIGINT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM fcrcomplaint c WHERE c.id = fcrid AND c.isactive = 1) THEN
    SELECT 0 AS id, 'Complaint not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM fcrcomplaint c WHERE c.id = fcrid AND c.status = 'Closed') THEN
    SELECT 0 AS id, 'Complaint is closed' AS message;
  ELSE
    INSERT INTO fcrfollowup (fcrid, followupdate, followuptime, nextfollowupdate, remarks, coid, boid, createdby)
      VALUES (fcrid, IFNULL(db_general.fn_todate(followupdate), CURDATE()), followuptime, db_general.fn_todate(nextfollowupdate), remarks, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
END //

-- The dies saved with that blank number (latest first), with their complaint, customer and item.
CREATE PROCEDURE pr_getblanknodata(coid INT, boid INT, blankno VARCHAR(100))
BEGIN
  SELECT e.*, i.itemname, c.callno, c.calldate, c.custid, p.name AS customername
    FROM fcrcomplaintdie e JOIN fcrcomplaint c ON c.id = e.hdrid LEFT JOIN db_mm.itemmaster i ON i.id = e.itemid LEFT JOIN db_masters.party p ON p.id = c.custid
   WHERE e.blankno = blankno AND c.isactive = 1 AND (IFNULL(coid, 0) = 0 OR c.coid = coid)
   ORDER BY e.id DESC;
END //

DELIMITER ;
