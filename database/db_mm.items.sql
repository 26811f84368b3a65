-- db_mm, item master area: what hangs off an item (suppliers, brands, types, dimensions, images), the dimensions of a
-- category, requested (new) items; the procedures of the item master, its categories, stock and history.

CREATE TABLE itemcategorydimension (id INT AUTO_INCREMENT PRIMARY KEY, categoryid INT NOT NULL, dimensionid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE item_supplier (
  id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, suplid INT, brandid INT, suplitemcode VARCHAR(100), suplitemrate DECIMAL(18,4),
  leadtimeair INT, leadtimesurface INT, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, priority INT);
CREATE TABLE item_brand (id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, brandid INT, coid INT, boid INT);
CREATE TABLE item_type (id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, typeid INT, coid INT, boid INT);
CREATE TABLE item_dimension (
  id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, dimensionid INT, value VARCHAR(200), isactive TINYINT(1) NOT NULL DEFAULT 1,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE item_images (
  id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, filename VARCHAR(300), fileinfo VARCHAR(1000), coid INT, boid INT, fyid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- a request for new items (status 'P' pending until an item is made for every line)
CREATE TABLE requesteditem (
  id INT AUTO_INCREMENT PRIMARY KEY, deptid INT, userid INT, date DATE, time VARCHAR(20), itemtype INT, coid INT, boid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE requesteditemdtl (id INT AUTO_INCREMENT PRIMARY KEY, reqid INT NOT NULL, itemid INT, itemname VARCHAR(500), itemuom INT);
