-- Notifications: the notifications a user receives and the notification templates of each document
-- (documentid: a functionality of the menu).
CREATE TABLE notifications (id BIGINT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, moduleid INT, documentid INT, refid BIGINT, fromuserid INT,
  touserid INT, subject VARCHAR(300), message TEXT, isread TINYINT(1) NOT NULL DEFAULT 0, readon DATETIME, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE notificationtemplate (id INT AUTO_INCREMENT PRIMARY KEY, documentid INT, subject VARCHAR(300), message TEXT,
  isactive TINYINT(1) NOT NULL DEFAULT 1, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT,
  modifiedon DATETIME);

DELIMITER //

-- A page of the notifications the user received (flag 'S': those the user sent), of moduleid, from fromuserid, between fromdate and
-- todate, subject or message LIKE search; then the total count and the user's unread count.
CREATE PROCEDURE pr_getnotifications1(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, moduleid INT, flag CHAR(1), sort VARCHAR(50),
                                      sortorder VARCHAR(10), search VARCHAR(200), fromuserid INT, fromdate DATETIME, todate DATETIME)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS n.id, n.moduleid, m.modulename, n.documentid, n.refid, n.fromuserid, fu.name AS fromuser, n.touserid, tu.name AS touser,
         n.subject, n.message, n.isread, n.readon, n.createdon
    FROM notifications n LEFT JOIN users fu ON fu.id = n.fromuserid LEFT JOIN users tu ON tu.id = n.touserid LEFT JOIN modules m ON m.id = n.moduleid
   WHERE IF(flag = 'S', n.fromuserid, n.touserid) = userid AND (IFNULL(coid, 0) = 0 OR n.coid = coid)
     AND (IFNULL(moduleid, 0) = 0 OR n.moduleid = moduleid) AND (IFNULL(fromuserid, 0) = 0 OR n.fromuserid = fromuserid)
     AND (fromdate IS NULL OR n.createdon >= fromdate) AND (todate IS NULL OR DATE(n.createdon) <= DATE(todate))
     AND (IFNULL(search, '') = '' OR n.subject LIKE CONCAT('%', search, '%') OR n.message LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'subject', n.subject, LPAD(n.id, 20, '0')), NULL) DESC,
            IF(sort = 'subject', n.subject, LPAD(n.id, 20, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
  SELECT COUNT(*) AS unread FROM notifications n WHERE n.touserid = userid AND n.isread = 0;
END //

-- The notification (marked read when its receiver opens it), or without notificationid the user's unread ones.
CREATE PROCEDURE pr_getnotificationdata(coid INT, boid INT, userid INT, notificationid BIGINT, type VARCHAR(20))
BEGIN
  UPDATE notifications n SET n.isread = 1, n.readon = NOW() WHERE n.id = notificationid AND n.touserid = userid AND n.isread = 0;
  SELECT n.id, n.moduleid, n.documentid, n.refid, n.fromuserid, fu.name AS fromuser, n.touserid, n.subject, n.message, n.isread, n.readon, n.createdon
    FROM notifications n LEFT JOIN users fu ON fu.id = n.fromuserid
   WHERE IF(IFNULL(notificationid, 0) = 0, n.touserid = userid AND n.isread = 0, n.id = notificationid)
   ORDER BY n.id DESC;
END //

-- The look-ups of the notification screens: the users, the modules, the documents (menu functionalities), and the templates of documentid.
CREATE PROCEDURE pr_commonapinotification(coid INT, boid INT, fyid INT, documentid INT)
BEGIN
  SELECT u.id, u.name, u.username FROM users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT m.id, m.modulename FROM modules m ORDER BY m.orderno;
  SELECT f.id, f.moduleid, f.functionality, f.label FROM functionalities f ORDER BY f.moduleid, f.orderno;
  SELECT t.id, t.documentid, t.subject, t.message, t.isactive FROM notificationtemplate t
   WHERE (IFNULL(documentid, 0) = 0 OR t.documentid = documentid) AND (IFNULL(coid, 0) = 0 OR t.coid = coid) ORDER BY t.id;
END //

-- A page of the templates (subject LIKE search) with their document, then the total count.
CREATE PROCEDURE pr_getnotificationstemplatelist(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, search VARCHAR(200), sort VARCHAR(50),
                                                 sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.id, t.documentid, f.label AS document, t.subject, t.message, t.isactive, t.createdon
    FROM notificationtemplate t LEFT JOIN functionalities f ON f.id = t.documentid
   WHERE (IFNULL(coid, 0) = 0 OR t.coid = coid) AND (IFNULL(search, '') = '' OR t.subject LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'subject', t.subject, LPAD(t.id, 10, '0')), NULL) DESC,
            IF(sort = 'subject', t.subject, LPAD(t.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getnotificationtemplatedata(coid INT, boid INT, id INT)
BEGIN
  SELECT t.id, t.documentid, t.subject, t.message, t.isactive, t.coid, t.boid, t.createdby, t.createdon, t.modifiedby, t.modifiedon
    FROM notificationtemplate t WHERE t.id = id;
END //

-- statementtype Insert adds the template (the one row of hdr_tvp), Update changes the one its id names. No subject, or a second active
-- template for the same document, answers id 0.
CREATE PROCEDURE pr_savenotificationTemplate(statementtype VARCHAR(20), userid INT, hdr_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_tpl AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.documentid, '') AS documentid, j.subject, j.message, IFNULL(j.isactive, '1') IN ('1', 'true') AS isactive,
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(IFNULL(hdr_tvp, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', documentid VARCHAR(20) PATH '$.documentid',
             subject VARCHAR(300) PATH '$.subject', message TEXT PATH '$.message', isactive VARCHAR(10) PATH '$.isactive',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j;
  SELECT t.id INTO v_id FROM tmp_tpl t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_tpl t WHERE IFNULL(t.subject, '') <> '') <> 1 THEN
    SELECT 0 AS id, 'One template with a subject is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM notificationtemplate n WHERE n.id = v_id)) THEN
    SELECT 0 AS id, 'Unknown statement type or template' AS message;
  ELSEIF EXISTS (SELECT 1 FROM notificationtemplate n JOIN tmp_tpl t ON t.documentid = n.documentid AND n.coid <=> t.coid
                  WHERE n.isactive = 1 AND t.isactive = 1 AND (statementtype = 'Insert' OR n.id <> v_id)) THEN
    SELECT 0 AS id, 'This document already has an active template' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO notificationtemplate (subject, createdby) SELECT t.subject, userid FROM tmp_tpl t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE notificationtemplate n SET n.modifiedby = userid, n.modifiedon = NOW() WHERE n.id = v_id;
    END IF;
    UPDATE notificationtemplate n JOIN tmp_tpl t
       SET n.documentid = t.documentid, n.subject = t.subject, n.message = t.message, n.isactive = t.isactive, n.coid = t.coid, n.boid = t.boid
     WHERE n.id = v_id;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_tpl;
END //

DELIMITER ;
