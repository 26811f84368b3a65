-- db_hr, appraisal files: one row per file that api/Common/UploadAppraisalFile wrote.

CREATE TABLE appraisalfileinfo (id INT AUTO_INCREMENT PRIMARY KEY, tablename VARCHAR(100), type CHAR(5), filename VARCHAR(300),
  imageinfo VARCHAR(1000), remarks VARCHAR(500), createdby VARCHAR(20), createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

DELIMITER //

-- Insert (or Update: the same file is replaced) or Delete the record of an appraisal file.
CREATE PROCEDURE pr_saveappriasalfileinfo(statementtype VARCHAR(20), userid VARCHAR(20), filename VARCHAR(300), ImageInfo VARCHAR(1000),
                                          tablename VARCHAR(100), remarks VARCHAR(500), type CHAR(5))
BEGIN
  IF IFNULL(filename, '') = '' THEN
    SELECT 0 AS id, 'File name is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update', 'Delete') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    DELETE f FROM appraisalfileinfo f WHERE f.tablename <=> tablename AND f.imageinfo <=> ImageInfo;
    IF statementtype = 'Delete' THEN
      SELECT ROW_COUNT() AS id, 'Deleted successfully' AS message;
    ELSE
      INSERT INTO appraisalfileinfo (tablename, type, filename, imageinfo, remarks, createdby)
        VALUES (tablename, type, filename, ImageInfo, remarks, userid);
      SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
    END IF;
  END IF;
END //

DELIMITER ;
