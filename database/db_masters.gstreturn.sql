-- GST control values of GSTReturn (the GST portal's ASP id/password, the GST login, and the portal's last auth token), one row a company/branch.
CREATE TABLE gstcontrol (id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, aspid VARCHAR(100), asppassword VARCHAR(100),
  gstusername VARCHAR(100), gstpassword VARCHAR(100), authtoken VARCHAR(200), sek VARCHAR(200), validupto VARCHAR(50), modifiedon DATETIME);

DELIMITER //

-- Both GSTReturn saves: the credentials (UpdateGSTControlValue) or the token (UpdateGSTToken); the values not given stay.
CREATE PROCEDURE pr_updategstcontrol(apsid VARCHAR(100), apspassword VARCHAR(100), gstusername VARCHAR(100), gstpassword VARCHAR(100),
  autotoken VARCHAR(200), sek VARCHAR(200), validupto VARCHAR(50), coid INT, boid INT)
BEGIN
  DECLARE v_id INT DEFAULT (SELECT g.id FROM gstcontrol g WHERE g.coid = coid AND g.boid = boid);
  IF coid IS NULL OR boid IS NULL THEN
    SELECT 0 AS id, 'Company and branch are required' AS message;
  ELSE
    IF v_id IS NULL THEN
      INSERT INTO gstcontrol (coid, boid) VALUES (coid, boid);
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE gstcontrol g SET g.aspid = IFNULL(apsid, g.aspid), g.asppassword = IFNULL(apspassword, g.asppassword),
           g.gstusername = IFNULL(gstusername, g.gstusername), g.gstpassword = IFNULL(gstpassword, g.gstpassword),
           g.authtoken = IFNULL(autotoken, g.authtoken), g.sek = IFNULL(sek, g.sek), g.validupto = IFNULL(validupto, g.validupto), g.modifiedon = NOW()
     WHERE g.id = v_id;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

CREATE PROCEDURE pr_getGstControlValue(coid INT, boid INT)
BEGIN
  SELECT g.id, g.aspid, g.asppassword, g.gstusername, g.gstpassword, g.authtoken, g.sek, g.validupto, g.coid, g.boid
    FROM gstcontrol g WHERE g.coid = coid AND g.boid = boid;
END //

DELIMITER ;
