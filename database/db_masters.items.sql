-- db_masters, item master area: the look-ups of the item screen (units, item types, brands) and the item procedures that live here.

CREATE TABLE uom (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, code VARCHAR(20), coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE itemtypes (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE brand (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);

-- no job saves these; the item screen lists them
INSERT INTO uom (id, name, code, coid, boid) VALUES (1, 'Numbers', 'NOS', 1, 1), (2, 'Kilogram', 'KG', 1, 1), (3, 'Metre', 'MTR', 1, 1), (4, 'Litre', 'LTR', 1, 1);
INSERT INTO itemtypes (id, name, coid) VALUES (1, 'Raw Material', 1), (2, 'Consumable', 1), (3, 'Finished Good', 1), (4, 'Spare', 1);
INSERT INTO brand (id, name, coid, boid) VALUES (1, 'Generic', 1, 1), (2, 'SKF', 1, 1), (3, 'Tata', 1, 1);
