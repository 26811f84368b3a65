-- dbo, common masters: new single-column master tables and new menu rows, made at run time.

DELIMITER //

-- Adds menu row menuname (at menulink) to module moduleid, viewable by every user who may view the module; answers its id.
CREATE PROCEDURE pr_addmenu(moduleid INT, menuname VARCHAR(100), menulink VARCHAR(200), OUT newid INT)
BEGIN
  INSERT INTO db_general.functionalities (moduleid, functionality, label, routerlink, parentid, orderno)
    SELECT moduleid, menuname, menuname, menulink, 0, IFNULL(MAX(f.orderno), 0) + 1 FROM db_general.functionalities f WHERE f.moduleid = moduleid;
  SET newid = LAST_INSERT_ID();
  INSERT INTO db_general.userrights (userid, moduleid, functionalityid, canview, cancreate, canedit, createdby, coid, boid)
    SELECT DISTINCT r.userid, moduleid, newid, 1, 1, 1, r.userid, r.coid, r.boid FROM db_general.userrights r WHERE r.moduleid = moduleid AND r.canview = 1;
END //

-- A new menu row in module moduleid.
CREATE PROCEDURE pr_createmenu(moduleid INT, menuname VARCHAR(100), menulink VARCHAR(200))
BEGIN
  DECLARE v_id INT;
  IF IFNULL(TRIM(menuname), '') = '' OR NOT EXISTS (SELECT 1 FROM db_general.modules m WHERE m.id = moduleid) THEN
    SELECT 0 AS id, 'A module and a menu name are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM db_general.functionalities f WHERE f.moduleid = moduleid AND f.label = TRIM(menuname)) THEN
    SELECT 0 AS id, 'Menu already exists' AS message;
  ELSE
    CALL pr_addmenu(moduleid, TRIM(menuname), menulink, v_id);
    SELECT v_id AS id, 'Menu created' AS message;
  END IF;
END //

-- A new single-column master: table db_masters.<tablename> (as zone), registered for the generic master procedures,
-- and its menu row menuname in the Masters module when menuname is given.
CREATE PROCEDURE pr_createsinglecolumnmaster_table(tablename VARCHAR(64), menuname VARCHAR(100), menulink VARCHAR(200))
BEGIN
  DECLARE v_id INT;
  IF IFNULL(tablename, '') NOT REGEXP '^[a-z][a-z0-9_]*$' THEN
    SELECT 0 AS id, 'The table name must be lower-case letters, digits and _' AS message;
  ELSEIF EXISTS (SELECT 1 FROM information_schema.TABLES t WHERE t.TABLE_SCHEMA = 'db_masters' AND t.TABLE_NAME = tablename) THEN
    SELECT 0 AS id, 'Table already exists' AS message;
  ELSE
    SET @v_sql = CONCAT('CREATE TABLE db_masters.`', tablename, '` LIKE db_masters.zone');
    PREPARE s FROM @v_sql; EXECUTE s; DEALLOCATE PREPARE s;
    INSERT INTO db_general.columnproperties (type, caption, mastertype) VALUES (tablename, IFNULL(NULLIF(TRIM(menuname), ''), tablename), 'S');
    SET @v_typeid = LAST_INSERT_ID();
    IF IFNULL(TRIM(menuname), '') <> '' THEN
      CALL pr_addmenu((SELECT m.id FROM db_general.modules m WHERE m.modulename = 'Masters'), TRIM(menuname), menulink, v_id);
    END IF;
    SELECT @v_typeid AS id, CONCAT('Table ', tablename, ' created') AS message;
  END IF;
END //

DELIMITER ;
