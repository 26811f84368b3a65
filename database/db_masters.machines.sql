-- db_masters, machine master: machines, their fixed-asset data and AMC schedule, and their procedures.

CREATE TABLE mst_machine (
  id INT AUTO_INCREMENT PRIMARY KEY, MachineName VARCHAR(200) NOT NULL, MCCatgId INT, MCSRNo VARCHAR(100), MCChassisNo VARCHAR(100),
  MCModel VARCHAR(100), MCCapacity VARCHAR(100), MCSupplierId INT, MCManufacturer VARCHAR(200), MaintBy VARCHAR(50), MainSupplierId INT,
  UnderWty TINYINT(1), Wtyupto DATE, UnderAMC TINYINT(1), AMCFrom DATE, AMCUpto DATE, EmergencyContactNo VARCHAR(50), LastMaint DATE,
  LMAfterOps INT, LastBDownMaint DATE, BMAfterOps INT, NextMaint DATE, NMAfterOps INT, SplTools VARCHAR(500), SplTeam VARCHAR(500),
  ProjLifeYY INT, ProjLifeMM INT, ProjLifeOps INT, ActualLifeYY INT, ActualLifeMM INT, ActualLifeOps INT, coid INT, boid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, calibrationdueon DATE,
  calibrationAfterOps INT, splremarks VARCHAR(500), location VARCHAR(200), deptid INT);
CREATE TABLE mc_fixedasset (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, mcid INT NOT NULL, assetno VARCHAR(100), currentloc VARCHAR(200), procuredon DATE,
  installedon DATE, operationalon DATE, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, remarks VARCHAR(500));
CREATE TABLE mc_amc_schedule (
  id INT AUTO_INCREMENT PRIMARY KEY, machineid INT NOT NULL, fromdate DATE, todate DATE, typeid INT, scheduledate DATE,
  settled TINYINT(1) NOT NULL DEFAULT 0, amount DECIMAL(18,2), remarks VARCHAR(500), createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE mc_category (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT);

-- no job saves machine categories; the machine screen lists them
INSERT INTO mc_category (id, name, coid, boid) VALUES (1, 'CNC', 1, 1), (2, 'Lathe', 1, 1), (3, 'Press', 1, 1);
