-- db_general, the SMTP settings that PMS mail (SendPMSEmail) goes out with: those of the user's company in db_mm.emailsettings
-- (company 1's for a user not known), read by position: 2 host, 3 port, 4 sender address, 5 password.

DELIMITER //

CREATE PROCEDURE pr_getemaildetail(userid BIGINT)
BEGIN
  SELECT e.id, e.sendername, e.outgoingserver AS smtphost, e.portno AS smtpport, e.emailid AS fromemail, e.password, e.coid, e.boid
    FROM db_mm.emailsettings e
   WHERE e.coid = IFNULL((SELECT u.coid FROM users u WHERE u.id = userid), 1)
   ORDER BY e.id LIMIT 1;
END //

DELIMITER ;
