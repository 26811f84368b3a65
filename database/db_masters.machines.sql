-- db_masters, machine master: machines, their fixed-asset data and AMC schedule, and their procedures.

CREATE TABLE mst_machine (
  id INT AUTO_INCREMENT PRIMARY KEY, MachineName VARCHAR(200) NOT NULL, MCCatgId INT, MCSRNo VARCHAR(100), MCChassisNo VARCHAR(100),
  MCModel VARCHAR(100), MCCapacity VARCHAR(100), MCSupplierId INT, MCManufacturer VARCHAR(200), MaintBy VARCHAR(50), MainSupplierId INT,
  UnderWty TINYINT(1), Wtyupto DATE, UnderAMC TINYINT(1), AMCFrom DATE, AMCUpto DATE, EmergencyContactNo VARCHAR(50), LastMaint DATE,
  LMAfterOps INT, LastBDownMaint DATE, BMAfterOps INT, NextMaint DATE, NMAfterOps INT, SplTools VARCHAR(500), SplTeam VARCHAR(500),
  ProjLifeYY INT, ProjLifeMM INT, ProjLifeOps INT, ActualLifeYY INT, ActualLifeMM INT, ActualLifeOps INT, coid INT, boid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, calibrationdueon DATE,
  calibrationAfterOps INT, splremarks VARCHAR(500), location VARCHAR(200), deptid INT);
CREATE TABLE mc_fixedasset (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, mcid INT NOT NULL, assetno VARCHAR(100), currentloc VARCHAR(200), procuredon DATE,
  installedon DATE, operationalon DATE, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, remarks VARCHAR(500));
CREATE TABLE mc_amc_schedule (
  id INT AUTO_INCREMENT PRIMARY KEY, machineid INT NOT NULL, fromdate DATE, todate DATE, typeid INT, scheduledate DATE,
  settled TINYINT(1) NOT NULL DEFAULT 0, amount DECIMAL(18,2), remarks VARCHAR(500), createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE mc_category (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT);

-- no job saves machine categories; the machine screen lists them
INSERT INTO mc_category (id, name, coid, boid) VALUES (1, 'CNC', 1, 1), (2, 'Lathe', 1, 1), (3, 'Press', 1, 1);

DELIMITER //

-- A page of the machines (name, serial number, model or manufacturer LIKE search) with category and supplier; then the total count.
CREATE PROCEDURE pr_getAllmst_machineList(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS m.id, m.MachineName, m.MCCatgId, c.name AS category, m.MCSRNo, m.MCModel, m.MCCapacity, m.MCManufacturer,
         m.MCSupplierId, p.name AS supplier, m.UnderAMC, m.AMCUpto, m.NextMaint, m.location, m.deptid, m.coid, m.boid
    FROM mst_machine m LEFT JOIN mc_category c ON c.id = m.MCCatgId LEFT JOIN party p ON p.id = m.MCSupplierId
   WHERE (IFNULL(coid, 0) = 0 OR m.coid = coid)
     AND (IFNULL(search, '') = '' OR m.MachineName LIKE CONCAT('%', search, '%') OR m.MCSRNo LIKE CONCAT('%', search, '%')
          OR m.MCModel LIKE CONCAT('%', search, '%') OR m.MCManufacturer LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'MachineName', m.MachineName, LPAD(m.id, 10, '0')), NULL) DESC,
            IF(sort = 'MachineName', m.MachineName, LPAD(m.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The machine, then its fixed-asset data, then its AMC schedule.
CREATE PROCEDURE pr_getmst_machineData(coid INT, boid INT, id INT)
BEGIN
  SELECT m.id, m.MachineName, m.MCCatgId, m.MCSRNo, m.MCChassisNo, m.MCModel, m.MCCapacity, m.MCSupplierId, m.MCManufacturer, m.MaintBy,
         m.MainSupplierId, m.UnderWty, m.Wtyupto, m.UnderAMC, m.AMCFrom, m.AMCUpto, m.EmergencyContactNo, m.LastMaint, m.LMAfterOps,
         m.LastBDownMaint, m.BMAfterOps, m.NextMaint, m.NMAfterOps, m.SplTools, m.SplTeam, m.ProjLifeYY, m.ProjLifeMM, m.ProjLifeOps,
         m.ActualLifeYY, m.ActualLifeMM, m.ActualLifeOps, m.coid, m.boid, m.createdby, m.createdon, m.modifiedby, m.modifiedon,
         m.calibrationdueon, m.calibrationAfterOps, m.splremarks, m.location, m.deptid
    FROM mst_machine m WHERE m.id = id;
  SELECT f.id, f.coid, f.boid, f.mcid, f.assetno, f.currentloc, f.procuredon, f.installedon, f.operationalon, f.createdby, f.createdon,
         f.modifiedby, f.modifiedon, f.remarks
    FROM mc_fixedasset f WHERE f.mcid = id;
  SELECT a.id, a.machineid, a.fromdate, a.todate, a.typeid, a.scheduledate, a.settled, a.amount, a.remarks
    FROM mc_amc_schedule a WHERE a.machineid = id ORDER BY a.scheduledate, a.id;
END //

-- The look-ups of the machine screen: machine categories, suppliers.
CREATE PROCEDURE pr_Getcommonapiformachinemaster(coid INT, boid INT, userid INT)
BEGIN
  SELECT c.id, c.name FROM mc_category c ORDER BY c.name;
  SELECT p.id, p.name, p.vendorcode FROM party p WHERE p.partytype = 'S' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
END //

-- The machines that a job card can name.
CREATE PROCEDURE pr_Getcommonapiformachinemasterjobcard(coid INT, boid INT, userid INT)
BEGIN
  SELECT m.id, m.MachineName, m.MCCatgId, c.name AS category, m.location, m.deptid
    FROM mst_machine m LEFT JOIN mc_category c ON c.id = m.MCCatgId
   WHERE IFNULL(coid, 0) = 0 OR m.coid = coid ORDER BY m.MachineName;
END //

-- statementtype Insert adds the machine (the one row of mst_machine_tvp) with its fixed-asset rows; Update changes the machine that
-- the row's id names and replaces its fixed-asset rows.
CREATE PROCEDURE pr_savemst_machine(statementtype VARCHAR(20), userid INT, mst_machine_tvp LONGTEXT, fixedassetdata_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_mc AS
    SELECT NULLIF(j.id, '') AS id, j.MachineName, NULLIF(j.MCCatgId, '') AS MCCatgId, j.MCSRNo, j.MCChassisNo, j.MCModel, j.MCCapacity,
           NULLIF(j.MCSupplierId, '') AS MCSupplierId, j.MCManufacturer, j.MaintBy, NULLIF(j.MainSupplierId, '') AS MainSupplierId,
           IFNULL(j.UnderWty, '') IN ('1', 'true') AS UnderWty, db_general.fn_todate(j.Wtyupto) AS Wtyupto,
           IFNULL(j.UnderAMC, '') IN ('1', 'true') AS UnderAMC, db_general.fn_todate(j.AMCFrom) AS AMCFrom,
           db_general.fn_todate(j.AMCUpto) AS AMCUpto, j.EmergencyContactNo, db_general.fn_todate(j.LastMaint) AS LastMaint,
           NULLIF(j.LMAfterOps, '') AS LMAfterOps, db_general.fn_todate(j.LastBDownMaint) AS LastBDownMaint,
           NULLIF(j.BMAfterOps, '') AS BMAfterOps, db_general.fn_todate(j.NextMaint) AS NextMaint, NULLIF(j.NMAfterOps, '') AS NMAfterOps,
           j.SplTools, j.SplTeam, NULLIF(j.ProjLifeYY, '') AS ProjLifeYY, NULLIF(j.ProjLifeMM, '') AS ProjLifeMM,
           NULLIF(j.ProjLifeOps, '') AS ProjLifeOps, NULLIF(j.ActualLifeYY, '') AS ActualLifeYY,
           NULLIF(j.ActualLifeMM, '') AS ActualLifeMM, NULLIF(j.ActualLifeOps, '') AS ActualLifeOps, NULLIF(j.coid, '') AS coid,
           NULLIF(j.boid, '') AS boid, db_general.fn_todate(j.calibrationdueon) AS calibrationdueon,
           NULLIF(j.calibrationAfterOps, '') AS calibrationAfterOps, j.splremarks, j.location, NULLIF(j.deptid, '') AS deptid
      FROM JSON_TABLE(mst_machine_tvp, '$[*]' COLUMNS(
             id VARCHAR(30) PATH '$.id', MachineName VARCHAR(500) PATH '$.MachineName', MCCatgId VARCHAR(30) PATH '$.MCCatgId',
             MCSRNo VARCHAR(500) PATH '$.MCSRNo', MCChassisNo VARCHAR(500) PATH '$.MCChassisNo', MCModel VARCHAR(500) PATH '$.MCModel',
             MCCapacity VARCHAR(500) PATH '$.MCCapacity', MCSupplierId VARCHAR(30) PATH '$.MCSupplierId',
             MCManufacturer VARCHAR(500) PATH '$.MCManufacturer', MaintBy VARCHAR(500) PATH '$.MaintBy',
             MainSupplierId VARCHAR(30) PATH '$.MainSupplierId', UnderWty VARCHAR(30) PATH '$.UnderWty',
             Wtyupto VARCHAR(30) PATH '$.Wtyupto', UnderAMC VARCHAR(30) PATH '$.UnderAMC', AMCFrom VARCHAR(30) PATH '$.AMCFrom',
             AMCUpto VARCHAR(30) PATH '$.AMCUpto', EmergencyContactNo VARCHAR(500) PATH '$.EmergencyContactNo',
             LastMaint VARCHAR(30) PATH '$.LastMaint', LMAfterOps VARCHAR(30) PATH '$.LMAfterOps',
             LastBDownMaint VARCHAR(30) PATH '$.LastBDownMaint', BMAfterOps VARCHAR(30) PATH '$.BMAfterOps',
             NextMaint VARCHAR(30) PATH '$.NextMaint', NMAfterOps VARCHAR(30) PATH '$.NMAfterOps', SplTools VARCHAR(500) PATH '$.SplTools',
             SplTeam VARCHAR(500) PATH '$.SplTeam', ProjLifeYY VARCHAR(30) PATH '$.ProjLifeYY', ProjLifeMM VARCHAR(30) PATH '$.ProjLifeMM',
             ProjLifeOps VARCHAR(30) PATH '$.ProjLifeOps', ActualLifeYY VARCHAR(30) PATH '$.ActualLifeYY',
             ActualLifeMM VARCHAR(30) PATH '$.ActualLifeMM', ActualLifeOps VARCHAR(30) PATH '$.ActualLifeOps',
             coid VARCHAR(30) PATH '$.coid', boid VARCHAR(30) PATH '$.boid', calibrationdueon VARCHAR(30) PATH '$.calibrationdueon',
             calibrationAfterOps VARCHAR(30) PATH '$.calibrationAfterOps', splremarks VARCHAR(500) PATH '$.splremarks',
             location VARCHAR(500) PATH '$.location', deptid VARCHAR(30) PATH '$.deptid')) j;
  SELECT t.id INTO v_id FROM tmp_mc t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_mc t WHERE IFNULL(t.MachineName, '') <> '') <> 1 THEN
    SELECT 0 AS id, 'One machine with a name is required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM mst_machine m WHERE m.id = v_id) THEN
    SELECT 0 AS id, 'Machine not found' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO mst_machine (MachineName, createdby) SELECT t.MachineName, userid FROM tmp_mc t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE mst_machine m SET m.modifiedby = userid, m.modifiedon = NOW() WHERE m.id = v_id;
    END IF;
    UPDATE mst_machine m JOIN tmp_mc t
       SET m.MachineName = t.MachineName, m.MCCatgId = t.MCCatgId, m.MCSRNo = t.MCSRNo, m.MCChassisNo = t.MCChassisNo,
           m.MCModel = t.MCModel, m.MCCapacity = t.MCCapacity, m.MCSupplierId = t.MCSupplierId, m.MCManufacturer = t.MCManufacturer,
           m.MaintBy = t.MaintBy, m.MainSupplierId = t.MainSupplierId, m.UnderWty = t.UnderWty, m.Wtyupto = t.Wtyupto,
           m.UnderAMC = t.UnderAMC, m.AMCFrom = t.AMCFrom, m.AMCUpto = t.AMCUpto, m.EmergencyContactNo = t.EmergencyContactNo,
           m.LastMaint = t.LastMaint, m.LMAfterOps = t.LMAfterOps, m.LastBDownMaint = t.LastBDownMaint, m.BMAfterOps = t.BMAfterOps,
           m.NextMaint = t.NextMaint, m.NMAfterOps = t.NMAfterOps, m.SplTools = t.SplTools, m.SplTeam = t.SplTeam,
           m.ProjLifeYY = t.ProjLifeYY, m.ProjLifeMM = t.ProjLifeMM, m.ProjLifeOps = t.ProjLifeOps, m.ActualLifeYY = t.ActualLifeYY,
           m.ActualLifeMM = t.ActualLifeMM, m.ActualLifeOps = t.ActualLifeOps, m.coid = t.coid, m.boid = t.boid,
           m.calibrationdueon = t.calibrationdueon, m.calibrationAfterOps = t.calibrationAfterOps, m.splremarks = t.splremarks,
           m.location = t.location, m.deptid = t.deptid
     WHERE m.id = v_id;
    DELETE f FROM mc_fixedasset f WHERE f.mcid = v_id;
    INSERT INTO mc_fixedasset (coid, boid, mcid, assetno, currentloc, procuredon, installedon, operationalon, remarks, createdby)
      SELECT NULLIF(j.coid, ''), NULLIF(j.boid, ''), v_id, j.assetno, j.currentloc, db_general.fn_todate(j.procuredon),
             db_general.fn_todate(j.installedon), db_general.fn_todate(j.operationalon), j.remarks, userid
        FROM JSON_TABLE(IFNULL(fixedassetdata_tvp, '[]'), '$[*]' COLUMNS(coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
               assetno VARCHAR(100) PATH '$.assetno', currentloc VARCHAR(200) PATH '$.currentloc', procuredon VARCHAR(30) PATH '$.procuredon',
               installedon VARCHAR(30) PATH '$.installedon', operationalon VARCHAR(30) PATH '$.operationalon',
               remarks VARCHAR(500) PATH '$.remarks')) j;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_mc;
END //

-- The AMC schedule rows of mc_amc_sch_tvp: each machine named in them gets these rows as its schedule.
CREATE PROCEDURE pr_savemc_amc_schedule(statementtype VARCHAR(20), userid INT, mc_amc_sch_tvp LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_amc AS
    SELECT NULLIF(j.machineid, '') AS machineid, db_general.fn_todate(j.fromdate) AS fromdate, db_general.fn_todate(j.todate) AS todate,
           NULLIF(j.typeid, '') AS typeid, db_general.fn_todate(j.scheduledate) AS scheduledate, IFNULL(j.settled, '') IN ('1', 'true') AS settled,
           NULLIF(j.amount, '') AS amount, j.remarks
      FROM JSON_TABLE(IFNULL(mc_amc_sch_tvp, '[]'), '$[*]' COLUMNS(machineid VARCHAR(20) PATH '$.machineid', fromdate VARCHAR(30) PATH '$.fromdate',
             todate VARCHAR(30) PATH '$.todate', typeid VARCHAR(20) PATH '$.typeid', scheduledate VARCHAR(30) PATH '$.scheduledate',
             settled VARCHAR(10) PATH '$.settled', amount VARCHAR(30) PATH '$.amount', remarks VARCHAR(500) PATH '$.remarks')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_amc) OR EXISTS (SELECT 1 FROM tmp_amc t LEFT JOIN mst_machine m ON m.id = t.machineid WHERE m.id IS NULL) THEN
    SELECT 0 AS id, 'Every schedule row needs a machine that exists' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    DELETE a FROM mc_amc_schedule a WHERE a.machineid IN (SELECT t.machineid FROM tmp_amc t);
    INSERT INTO mc_amc_schedule (machineid, fromdate, todate, typeid, scheduledate, settled, amount, remarks, createdby)
      SELECT t.machineid, t.fromdate, t.todate, t.typeid, t.scheduledate, t.settled, t.amount, t.remarks, userid FROM tmp_amc t;
    SELECT (SELECT CAST(MIN(t.machineid) AS SIGNED) FROM tmp_amc t) AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_amc;
END //

DELIMITER ;
