-- db_masters, stores: cost centres and sub cost centres that indents, requisitions and issues name.
-- No job of the surface saves them, so the few rows the look-ups list are seeded here.

CREATE TABLE costcentre (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE subcostcentre (id INT AUTO_INCREMENT PRIMARY KEY, costcentreid INT NOT NULL, name VARCHAR(200) NOT NULL, coid INT, boid INT,
  isactive TINYINT(1) NOT NULL DEFAULT 1);

INSERT INTO costcentre (id, name, coid, boid) VALUES (1, 'Plant', 1, 1), (2, 'Office', 1, 1);
INSERT INTO subcostcentre (id, costcentreid, name, coid, boid) VALUES (1, 1, 'Assembly line', 1, 1), (2, 1, 'Machine shop', 1, 1), (3, 2, 'Administration', 1, 1);
