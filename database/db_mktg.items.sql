-- db_mktg: the tender items (rows of tenderitemmodel) that the marketing tender-item master saves and the item master lists.
CREATE TABLE tenderitem (
  id INT AUTO_INCREMENT PRIMARY KEY, catid INT, name VARCHAR(300) NOT NULL, description VARCHAR(1000), brandid INT, units VARCHAR(50),
  technicalspecs VARCHAR(2000), remarks VARCHAR(500), code VARCHAR(100), coid INT, boid INT, userid INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
