-- db_mktg, enquiries: the enquiry and its items, shaped after the marketing Saveenquiry models (enqheader, enqdetail), and the
-- enquiry list that the marketing enquiry screen and the production export (JobCard getenquirylist) both read.
-- enqstatus and enqType hold ids; customerid names a party of type C or P.

CREATE TABLE enqheader (
  id INT AUTO_INCREMENT PRIMARY KEY, enqno VARCHAR(50), enqdate DATE, enqsourceid INT, enqType INT, custtype VARCHAR(10), marketexecutive INT,
  fwdmarketexcecutive INT, businesssegment INT, enqstage INT, buisnesssizeid INT, custinteractiondoneby INT, custinteractiondoneon DATE,
  custinteractionremarks VARCHAR(500), customerid INT, customername VARCHAR(300), customeraddr1 VARCHAR(500), customeraddr2 VARCHAR(500), city INT,
  state INT, pin VARCHAR(20), contactname VARCHAR(200), contactphone VARCHAR(50), contactdesignation VARCHAR(100), contactdept VARCHAR(100),
  contactemail VARCHAR(200), quoteid INT, quoteNo VARCHAR(50), quotedate DATE, userid INT, enqstatus INT, enqstatusremarks VARCHAR(500),
  IsEnqFwd TINYINT(1), coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME,
  lastfollowupdate DATE, nextfollowupdate DATE, IsTender TINYINT(1), tender_openingon DATE, tender_publishon DATE, tender_dueon DATE,
  enqrefremarks VARCHAR(500), splattn VARCHAR(500), splremarks VARCHAR(500), tenderfee DECIMAL(18,2), emdamt DECIMAL(18,2), BGamt DECIMAL(18,2),
  BGper DECIMAL(9,2), iscustomermeetingdone TINYINT(1), ishold TINYINT(1), holddate DATE, holdremark VARCHAR(500), rejectionid INT,
  rejectionremark VARCHAR(500), intimationto INT, dealerid INT, deptid INT, country INT, customerphonenumber VARCHAR(50));
CREATE TABLE enqdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, enqid INT NOT NULL, itemid INT, itemtype INT, qtyreqd DECIMAL(18,4), deliveryindays INT,
  itemremarks VARCHAR(500), buisnesssegment INT, coid INT, boid INT, fyid INT, lastfollowupdate DATE, nextfollowupdate DATE, uom INT);

DELIMITER //

-- A page of the enquiries (customer or contact LIKE search, number LIKE searcheqno; type, status, user, region, zone and marketing executive
-- when given), each with its customer's name and its first item; then the total count.
CREATE PROCEDURE pr_getenquirylist(PageNumber INT, Pagesize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                   searcheqno VARCHAR(50), enqtype INT, enqstatus INT, userid INT, regionid INT, zoneid INT, mktguserid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS enqid, h.enqno, h.enqdate, h.enqType, h.enqsourceid, h.customerid, IFNULL(p.name, h.customername) AS Custname,
         h.contactname, h.contactphone, h.marketexecutive, (SELECT i.itemname FROM enqdetail d JOIN db_mm.itemmaster i ON i.id = d.itemid
                                                           WHERE d.enqid = h.id ORDER BY d.id LIMIT 1) AS firstproduct,
         h.enqstatus, h.enqstatusremarks, h.nextfollowupdate, h.coid, h.boid, h.fyid
    FROM enqheader h LEFT JOIN db_masters.party p ON p.id = h.customerid
   WHERE h.coid <=> coid AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(search, '') = '' OR IFNULL(p.name, h.customername) LIKE CONCAT('%', search, '%') OR h.contactname LIKE CONCAT('%', search, '%'))
     AND (IFNULL(searcheqno, '') = '' OR h.enqno LIKE CONCAT('%', searcheqno, '%'))
     AND (enqtype IS NULL OR h.enqType = enqtype) AND (enqstatus IS NULL OR h.enqstatus = enqstatus)
     AND (IFNULL(userid, 0) = 0 OR h.userid = userid OR h.createdby = userid OR h.marketexecutive = userid)
     AND (IFNULL(regionid, 0) = 0 OR p.region = regionid) AND (IFNULL(zoneid, 0) = 0 OR p.zone = zoneid)
     AND (IFNULL(mktguserid, 0) = 0 OR h.marketexecutive = mktguserid)
   ORDER BY IF(IFNULL(sortorder, 'desc') = 'desc', IF(sort = 'enqno', h.enqno, IF(sort = 'enqdate', h.enqdate, LPAD(h.id, 10, '0'))), NULL) DESC,
            IF(sort = 'enqno', h.enqno, IF(sort = 'enqdate', h.enqdate, LPAD(h.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

DELIMITER ;
