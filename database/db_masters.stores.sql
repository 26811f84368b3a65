-- db_masters, stores: departments, cost centres and sub cost centres that indents, requisitions and issues name.
-- No job of the surface saves them, so the few rows the look-ups list are seeded here.

CREATE TABLE IF NOT EXISTS department (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE IF NOT EXISTS costcentre (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE IF NOT EXISTS subcostcentre (id INT AUTO_INCREMENT PRIMARY KEY, costcentreid INT NOT NULL, name VARCHAR(200) NOT NULL, coid INT, boid INT,
  isactive TINYINT(1) NOT NULL DEFAULT 1);

-- departments 1 and 2 as the user master (issue 9) seeds them, so that either file may load first
INSERT IGNORE INTO department (id, name, coid, boid) VALUES (1, 'Administration', 1, 1), (2, 'Human Resources', 1, 1), (3, 'Stores', 1, 1), (4, 'Production', 1, 1),
  (5, 'Maintenance', 1, 1);
INSERT IGNORE INTO costcentre (id, name, coid, boid) VALUES (1, 'Plant', 1, 1), (2, 'Office', 1, 1);
INSERT IGNORE INTO subcostcentre (id, costcentreid, name, coid, boid) VALUES (1, 1, 'Assembly line', 1, 1), (2, 1, 'Machine shop', 1, 1), (3, 2, 'Administration', 1, 1);
