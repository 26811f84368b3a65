-- db_general, uploaded files: one row per file that api/Common/UploadFile wrote, by the table and row (refid) it belongs to.

CREATE TABLE uploadfileinfo (id INT AUTO_INCREMENT PRIMARY KEY, tablename VARCHAR(100), refid VARCHAR(50), refparentid BIGINT, srno VARCHAR(20),
  filename VARCHAR(300), imageinfo VARCHAR(1000), remarks VARCHAR(500), createdby VARCHAR(20), createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

DELIMITER //

-- Insert (or Update: the same file of the same row is replaced) or Delete the record of a file.
CREATE PROCEDURE pr_saveuploadfileinfo(statementtype VARCHAR(20), userid VARCHAR(20), filename VARCHAR(300), ImageInfo VARCHAR(1000),
                                       refparentid BIGINT, remarks VARCHAR(500), tablename VARCHAR(100), id VARCHAR(50), srno VARCHAR(20))
BEGIN
  IF IFNULL(filename, '') = '' THEN
    SELECT 0 AS id, 'File name is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update', 'Delete') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSE
    DELETE f FROM uploadfileinfo f WHERE f.tablename <=> tablename AND f.refid <=> id AND f.filename = filename;
    IF statementtype = 'Delete' THEN
      SELECT ROW_COUNT() AS id, 'Deleted successfully' AS message;
    ELSE
      INSERT INTO uploadfileinfo (tablename, refid, refparentid, srno, filename, imageinfo, remarks, createdby)
        VALUES (tablename, id, refparentid, srno, filename, ImageInfo, remarks, userid);
      SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
    END IF;
  END IF;
END //

DELIMITER ;
