-- db_general, passing rights and to-do (business classes GalsaTo.BusinessLayer.FA.PassingRights and Todo, no controller):
-- who passes the documents of a menu (functionalities) at which level (seqno), the passes made, and users' to-do tasks with their history.

CREATE TABLE passingrights (
  id INT AUTO_INCREMENT PRIMARY KEY, menuid INT NOT NULL, remarks VARCHAR(500), isactive TINYINT(1) NOT NULL DEFAULT 1, coid INT, boid INT, fyid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE passingrights_dtl (id INT AUTO_INCREMENT PRIMARY KEY, hdrid INT NOT NULL, seqno INT NOT NULL, userid INT NOT NULL, passtype CHAR(1));
CREATE TABLE passedtasks (
  id INT AUTO_INCREMENT PRIMARY KEY, menuid INT NOT NULL, docid INT NOT NULL, seqno INT NOT NULL, userid INT, passtype CHAR(1), requestedid INT,
  coid INT, boid INT, fyid INT, passedon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE todohdr (
  id INT AUTO_INCREMENT PRIMARY KEY, title VARCHAR(200) NOT NULL, description VARCHAR(2000), assignedto INT, taskdate DATE, duedate DATE,
  priority VARCHAR(20), status VARCHAR(20) NOT NULL DEFAULT 'Open', coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  modifiedby INT, modifiedon DATETIME);
CREATE TABLE tododtl (
  id INT AUTO_INCREMENT PRIMARY KEY, todoid INT NOT NULL, remarks VARCHAR(2000), status VARCHAR(20), followupdate DATE, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE todoimages (
  id INT AUTO_INCREMENT PRIMARY KEY, taskid BIGINT NOT NULL, filename VARCHAR(300), fileinfo VARCHAR(1000), coid INT, boid INT, fyid INT, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

DELIMITER //

-- statementtype Insert gives a menu (the one row of hdrtvp: menuid, remarks, coid, boid, fyid) its levels (rows of dtltvp: seqno, userid, passtype);
-- Update (hdrtvp id) replaces them. A menu that has them already, or no level, answers id 0.
CREATE PROCEDURE pr_savepassingrights(statementtype VARCHAR(20), userid INT, hdrtvp LONGTEXT, dtltvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_menu INT;
  SELECT CAST(NULLIF(j.id, '') AS SIGNED), CAST(NULLIF(j.menuid, '') AS SIGNED) INTO v_id, v_menu
    FROM JSON_TABLE(IFNULL(hdrtvp, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', menuid VARCHAR(20) PATH '$.menuid')) j LIMIT 1;
  IF v_menu IS NULL OR JSON_LENGTH(IFNULL(dtltvp, '[]')) = 0 THEN
    SELECT 0 AS id, 'A menu and at least one level are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM passingrights p WHERE p.menuid = v_menu AND (statementtype = 'Insert' OR p.id <> v_id)) THEN
    SELECT 0 AS id, 'This menu has passing rights already' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM passingrights p WHERE p.id = v_id) THEN
    SELECT 0 AS id, 'Passing rights not found' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO passingrights (menuid, createdby) VALUES (v_menu, userid);
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE passingrights p
      JOIN JSON_TABLE(hdrtvp, '$[0]' COLUMNS(remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
                                            fyid VARCHAR(20) PATH '$.fyid')) j
       SET p.menuid = v_menu, p.remarks = j.remarks, p.coid = NULLIF(j.coid, ''), p.boid = NULLIF(j.boid, ''), p.fyid = NULLIF(j.fyid, ''),
           p.modifiedby = IF(statementtype = 'Update', userid, NULL), p.modifiedon = IF(statementtype = 'Update', NOW(), NULL)
     WHERE p.id = v_id;
    DELETE d FROM passingrights_dtl d WHERE d.hdrid = v_id;
    INSERT INTO passingrights_dtl (hdrid, seqno, userid, passtype)
      SELECT v_id, j.seqno, j.userid, NULLIF(j.passtype, '')
        FROM JSON_TABLE(dtltvp, '$[*]' COLUMNS(seqno INT PATH '$.seqno', userid INT PATH '$.userid', passtype VARCHAR(5) PATH '$.passtype')) j;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- A page of the menus with passing rights (menu LIKE search) and their number of levels, then the total count.
CREATE PROCEDURE pr_getpassingrightslist(PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), coid INT, boid INT, fyid INT, userid INT,
                                         search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.menuid, f.functionality AS menuname, f.label, p.remarks, (SELECT COUNT(*) FROM passingrights_dtl d WHERE d.hdrid = p.id) AS levels
    FROM passingrights p LEFT JOIN functionalities f ON f.id = p.menuid
   WHERE (IFNULL(coid, 0) = 0 OR p.coid <=> coid) AND (IFNULL(search, '') = '' OR f.functionality LIKE CONCAT('%', search, '%') OR f.label LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'menuname', f.functionality, LPAD(p.id, 10, '0')), NULL) DESC, IF(sort = 'menuname', f.functionality, LPAD(p.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The menus and the active users.
CREATE PROCEDURE pr_getcommonapipassingrights(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT f.id, f.functionality, f.label, f.moduleid FROM functionalities f ORDER BY f.moduleid, f.orderno, f.id;
  SELECT u.id, u.username, u.name FROM users u WHERE u.isactive = 1 ORDER BY u.name;
END //

-- The menus in which the user has no passing level.
CREATE PROCEDURE pr_getmenulistnotalottedperuser(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT f.id, f.functionality, f.label FROM functionalities f
   WHERE NOT EXISTS (SELECT 1 FROM passingrights p JOIN passingrights_dtl d ON d.hdrid = p.id WHERE p.menuid = f.id AND d.userid = userid)
   ORDER BY f.moduleid, f.orderno, f.id;
END //

-- The passing rights of one menu, then its levels with the users.
CREATE PROCEDURE pr_getpassingrightsdata(coid INT, boid INT, fyid INT, id INT)
BEGIN
  SELECT p.*, f.functionality AS menuname FROM passingrights p LEFT JOIN functionalities f ON f.id = p.menuid WHERE p.id = id;
  SELECT d.id, d.seqno, d.userid, u.name AS username, d.passtype FROM passingrights_dtl d LEFT JOIN users u ON u.id = d.userid WHERE d.hdrid = id ORDER BY d.seqno;
END //

-- A page of the documents passed at a level of their menu and waiting for the next level, whose user is userid (tasktype: one menu;
-- pendingtype: pass type of that level; search: the document id), then the total count.
CREATE PROCEDURE pr_getpendingtasks(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, userid INT, tasktype VARCHAR(20), pendingtype VARCHAR(5),
                                    search VARCHAR(200), sort VARCHAR(50), sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.menuid, f.functionality AS menuname, t.docid, t.seqno AS passedseqno, d.seqno AS pendingseqno, d.userid, d.passtype
    FROM (SELECT x.menuid, x.docid, MAX(x.seqno) AS seqno FROM passedtasks x WHERE x.coid <=> coid GROUP BY x.menuid, x.docid) t
    JOIN passingrights p ON p.menuid = t.menuid
    JOIN passingrights_dtl d ON d.hdrid = p.id AND d.seqno = (SELECT MIN(e.seqno) FROM passingrights_dtl e WHERE e.hdrid = p.id AND e.seqno > t.seqno)
    LEFT JOIN functionalities f ON f.id = t.menuid
   WHERE (IFNULL(userid, 0) = 0 OR d.userid = userid) AND (IFNULL(tasktype, '') = '' OR t.menuid = tasktype)
     AND (IFNULL(pendingtype, '') = '' OR d.passtype = pendingtype) AND (IFNULL(search, '') = '' OR t.docid = search)
   ORDER BY IF(sortorder = 'desc', LPAD(t.docid, 10, '0'), NULL) DESC, LPAD(t.docid, 10, '0')
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Whether documents of the menu wait at level seqno (the level cannot be dropped then).
CREATE PROCEDURE pr_checkpendingforseqnoexist(userid INT, menuid INT, seqno INT, tasktype VARCHAR(20))
BEGIN
  SELECT COUNT(*) AS pendingcount, COUNT(*) > 0 AS isexist
    FROM (SELECT x.docid, MAX(x.seqno) AS seqno FROM passedtasks x WHERE x.menuid = menuid GROUP BY x.docid) t
   WHERE t.seqno < seqno
     AND EXISTS (SELECT 1 FROM passingrights p JOIN passingrights_dtl d ON d.hdrid = p.id WHERE p.menuid = menuid AND d.seqno >= seqno);
END //

-- Passes the documents (ids of the JSON array docs, objects with id) of the menu at the user's level; the level below must have passed them.
-- A user with no level in the menu answers id 0.
CREATE PROCEDURE pr_fa_passdocuments(coid INT, boid INT, fyid INT, userid INT, menuid INT, requestedid INT, passtype VARCHAR(5), docs LONGTEXT)
BEGIN
  DECLARE v_seq INT;
  SELECT MIN(d.seqno) INTO v_seq FROM passingrights p JOIN passingrights_dtl d ON d.hdrid = p.id WHERE p.menuid = menuid AND d.userid = userid;
  IF v_seq IS NULL THEN
    SELECT 0 AS id, 'You have no passing right for this menu' AS message;
  ELSEIF EXISTS (SELECT 1 FROM JSON_TABLE(IFNULL(docs, '[]'), '$[*]' COLUMNS(id INT PATH '$.id')) j
                  WHERE IFNULL((SELECT MAX(x.seqno) FROM passedtasks x WHERE x.menuid = menuid AND x.docid = j.id), 0)
                        <> IFNULL((SELECT MAX(d.seqno) FROM passingrights p JOIN passingrights_dtl d ON d.hdrid = p.id WHERE p.menuid = menuid AND d.seqno < v_seq), 0)) THEN
    SELECT 0 AS id, 'Not waiting for your level' AS message;
  ELSE
    INSERT INTO passedtasks (menuid, docid, seqno, userid, passtype, requestedid, coid, boid, fyid)
      SELECT menuid, j.id, v_seq, userid, passtype, requestedid, coid, boid, fyid
        FROM JSON_TABLE(IFNULL(docs, '[]'), '$[*]' COLUMNS(id INT PATH '$.id')) j;
    SELECT ROW_COUNT() AS id, 'Passed successfully' AS message;
  END IF;
END //

CREATE PROCEDURE pr_confirmcustomerorder(coid INT, boid INT, fyid INT, userid INT, menuid INT, passtype VARCHAR(5), orderarray LONGTEXT)
BEGIN
  CALL pr_fa_passdocuments(coid, boid, fyid, userid, menuid, NULL, passtype, orderarray);
END //

CREATE PROCEDURE pr_confirmoffer(coid INT, boid INT, fyid INT, userid INT, menuid INT, passtype VARCHAR(5), offerarray LONGTEXT)
BEGIN
  CALL pr_fa_passdocuments(coid, boid, fyid, userid, menuid, NULL, passtype, offerarray);
END //

CREATE PROCEDURE pr_confirmproformainvoice(coid INT, boid INT, fyid INT, userid INT, menuid INT, passtype VARCHAR(5), invoicearray LONGTEXT)
BEGIN
  CALL pr_fa_passdocuments(coid, boid, fyid, userid, menuid, NULL, passtype, invoicearray);
END //

CREATE PROCEDURE pr_confirmworkorder(coid INT, boid INT, fyid INT, userid INT, menuid INT, requestedid INT, passtype VARCHAR(5), orderarray LONGTEXT)
BEGIN
  CALL pr_fa_passdocuments(coid, boid, fyid, userid, menuid, requestedid, passtype, orderarray);
END //

-- The to-dos of the user (made by or given to) due between the dates (title or description LIKE search).
CREATE PROCEDURE pr_gettodolist(coid INT, boid INT, fyid INT, userid INT, fromdate VARCHAR(30), todate VARCHAR(30), search VARCHAR(200))
BEGIN
  SELECT t.id, t.title, t.description, t.assignedto, u.name AS assignedtoname, t.taskdate, t.duedate, t.priority, t.status, t.createdby
    FROM todohdr t LEFT JOIN users u ON u.id = t.assignedto
   WHERE (IFNULL(userid, 0) = 0 OR t.createdby = userid OR t.assignedto = userid) AND (IFNULL(coid, 0) = 0 OR t.coid <=> coid)
     AND IFNULL(t.duedate, t.taskdate) BETWEEN IFNULL(db_general.fn_todate(fromdate), '1900-01-01') AND IFNULL(db_general.fn_todate(todate), '9999-12-31')
     AND (IFNULL(search, '') = '' OR t.title LIKE CONCAT('%', search, '%') OR t.description LIKE CONCAT('%', search, '%'))
   ORDER BY t.duedate, t.id;
END //

-- The to-do id, then its history (the one row cpid when given), then its files.
CREATE PROCEDURE pr_gethistorytodolist(id INT, cpid INT)
BEGIN
  SELECT t.* FROM todohdr t WHERE t.id = id;
  SELECT d.id, d.remarks, d.status, d.followupdate, d.createdby, u.name AS createdbyname, d.createdon
    FROM tododtl d LEFT JOIN users u ON u.id = d.createdby WHERE d.todoid = id AND (IFNULL(cpid, 0) = 0 OR d.id = cpid) ORDER BY d.id;
  SELECT i.id, i.filename, i.fileinfo, i.createdon FROM todoimages i WHERE i.taskid = id ORDER BY i.id;
END //

-- The users a to-do can be given to, the statuses and the priorities.
CREATE PROCEDURE pr_gettodocommonapilist(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT u.id, u.username, u.name FROM users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT 'Open' AS status UNION ALL SELECT 'In progress' UNION ALL SELECT 'Done';
  SELECT 'High' AS priority UNION ALL SELECT 'Normal' UNION ALL SELECT 'Low';
END //

-- statementtype Insert adds the to-do (the one row of hdr_tvp), Update changes the one its id names; no title answers id 0.
CREATE PROCEDURE pr_saveTodohdrdata(statementtype VARCHAR(20), userid INT, hdr_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DROP TEMPORARY TABLE IF EXISTS tmp_td;
  CREATE TEMPORARY TABLE tmp_td AS
    SELECT CAST(NULLIF(j.id, '') AS SIGNED) AS id, j.title, j.description, CAST(NULLIF(j.assignedto, '') AS SIGNED) AS assignedto,
           db_general.fn_todate(j.taskdate) AS taskdate, db_general.fn_todate(j.duedate) AS duedate, j.priority, IFNULL(NULLIF(j.status, ''), 'Open') AS status,
           CAST(NULLIF(j.coid, '') AS SIGNED) AS coid, CAST(NULLIF(j.boid, '') AS SIGNED) AS boid, CAST(NULLIF(j.fyid, '') AS SIGNED) AS fyid
      FROM JSON_TABLE(IFNULL(hdr_tvp, '[]'), '$[*]' COLUMNS(
           id VARCHAR(20) PATH '$.id', title VARCHAR(200) PATH '$.title', description VARCHAR(2000) PATH '$.description',
           assignedto VARCHAR(20) PATH '$.assignedto', taskdate VARCHAR(30) PATH '$.taskdate', duedate VARCHAR(30) PATH '$.duedate',
           priority VARCHAR(20) PATH '$.priority', status VARCHAR(20) PATH '$.status', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
           fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  SELECT t.id INTO v_id FROM tmp_td t;
  IF NOT EXISTS (SELECT 1 FROM tmp_td t WHERE IFNULL(t.title, '') <> '') THEN
    SELECT 0 AS id, 'A title is required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM todohdr h WHERE h.id = v_id) THEN
    SELECT 0 AS id, 'To-do not found' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO todohdr (title, createdby) SELECT t.title, userid FROM tmp_td t;
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE todohdr h JOIN tmp_td t
       SET h.title = t.title, h.description = t.description, h.assignedto = t.assignedto, h.taskdate = t.taskdate, h.duedate = t.duedate,
           h.priority = t.priority, h.status = t.status, h.coid = t.coid, h.boid = t.boid, h.fyid = t.fyid,
           h.modifiedby = IF(statementtype = 'Update', userid, NULL), h.modifiedon = IF(statementtype = 'Update', NOW(), NULL)
     WHERE h.id = v_id;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_td;
END //

-- Adds history rows (dtl_tvp: todoid, remarks, status, followupdate) to to-dos; a row's status becomes its to-do's status.
CREATE PROCEDURE pr_saveTododtldata(statementtype VARCHAR(20), userid INT, dtl_tvp LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_tdd;
  CREATE TEMPORARY TABLE tmp_tdd AS
    SELECT j.todoid, j.remarks, NULLIF(j.status, '') AS status, db_general.fn_todate(j.followupdate) AS followupdate
      FROM JSON_TABLE(IFNULL(dtl_tvp, '[]'), '$[*]' COLUMNS(todoid INT PATH '$.todoid', remarks VARCHAR(2000) PATH '$.remarks',
           status VARCHAR(20) PATH '$.status', followupdate VARCHAR(30) PATH '$.followupdate')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_tdd) OR EXISTS (SELECT 1 FROM tmp_tdd t LEFT JOIN todohdr h ON h.id = t.todoid WHERE h.id IS NULL) THEN
    SELECT 0 AS id, 'To-do not found' AS message;
  ELSE
    INSERT INTO tododtl (todoid, remarks, status, followupdate, createdby) SELECT t.todoid, t.remarks, t.status, t.followupdate, userid FROM tmp_tdd t;
    UPDATE todohdr h JOIN tmp_tdd t ON t.todoid = h.id SET h.status = t.status WHERE t.status IS NOT NULL;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_tdd;
END //

-- Keeps the name and description of a file of to-do taskid.
CREATE PROCEDURE pr_savetasktodo_images(statementtype VARCHAR(20), userid INT, filename VARCHAR(300), taskImageInfo VARCHAR(1000), coid INT, boid INT,
                                        fyid INT, taskid BIGINT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM todohdr h WHERE h.id = taskid) THEN
    SELECT 0 AS id, 'To-do not found' AS message;
  ELSE
    INSERT INTO todoimages (taskid, filename, fileinfo, coid, boid, fyid, createdby) VALUES (taskid, filename, taskImageInfo, coid, boid, fyid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
END //

DELIMITER ;
