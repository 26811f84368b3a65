-- db_mm, e-mail settings: the SMTP server that sendEmail uses, per company and branch. The seed row points at the stand-in of stubs/smtp.

CREATE TABLE emailsettings (id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, emailid VARCHAR(200) NOT NULL, outgoingserver VARCHAR(200) NOT NULL,
  sendername VARCHAR(200), portno INT NOT NULL, password VARCHAR(200));

INSERT INTO emailsettings (coid, boid, emailid, outgoingserver, sendername, portno, password)
  VALUES (1, 1, 'erp@galsato.test', '127.0.0.1', 'GalsaTo ERP', 2525, 'galsato');

DELIMITER //

CREATE PROCEDURE pr_getemailsettings(coid INT, boid INT)
BEGIN
  SELECT e.emailid, e.outgoingserver, e.sendername, e.portno, e.password FROM emailsettings e
   WHERE e.coid = coid AND e.boid = boid;
END //

DELIMITER ;
