-- HR (issue 10): employee documents, recruitment (resumes), employee advances, HR reports.
CREATE TABLE emp_uploadinfo (id INT AUTO_INCREMENT PRIMARY KEY, empid BIGINT, filename VARCHAR(300), imageinfo VARCHAR(1000), coid INT, boid INT, fyid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

DELIMITER //

-- Records a file uploaded for an employee (imageinfo is its path); the same file name again for the employee replaces the record.
CREATE PROCEDURE pr_saveemp_uploadinfo(statementtype VARCHAR(20), userid INT, filename VARCHAR(300), imageinfo VARCHAR(1000), coid INT, boid INT,
                                       fyid INT, empid BIGINT)
BEGIN
  DELETE u FROM emp_uploadinfo u WHERE u.empid = empid AND u.filename = filename;
  INSERT INTO emp_uploadinfo (empid, filename, imageinfo, coid, boid, fyid, createdby) VALUES (empid, filename, imageinfo, coid, boid, fyid, userid);
  SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
END //

DELIMITER ;
