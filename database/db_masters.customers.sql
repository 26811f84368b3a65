-- db_masters, customers and prospects: rows of party with partytype 'C' (customer) or 'P' (prospect); customer categories
-- and customer calls (follow-ups); their procedures.

CREATE TABLE customercategory (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT);
CREATE TABLE customercalling (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, userid INT, customerid INT NOT NULL, dated DATE, contactpersonid INT,
  contactpersonname VARCHAR(200), discussion VARCHAR(2000), nextfollowupdt DATE, projectionvalue DECIMAL(18,2), projectiondt DATE,
  itemcategoryid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE customercallingdtl (
  id INT AUTO_INCREMENT PRIMARY KEY, callingid INT NOT NULL, customerid INT, dated DATE, itemcategoryid INT, projectionvalue DECIMAL(18,2), projectiondt DATE);

-- no job saves customer categories; the customer screen lists them
INSERT INTO customercategory (id, name, coid, boid) VALUES (1, 'OEM', 1, 1), (2, 'Dealer', 1, 1), (3, 'End User', 1, 1);
