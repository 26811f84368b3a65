-- db_masters, marketing: the business segments as the enquiry and quotation screens read them (a tree by
-- parentid and level; the segments of db_masters.businesssegment are all on level 1), each marked selected when the
-- enquiry or quotation has it.

DELIMITER //

-- Columns by position: 0 id, 1 name, 2 parentid, 3 level, 4 value, 5 parentname, 6 selected (true/false).
CREATE PROCEDURE pr_getbusinesssegmentlist(coid INT, userid INT, segmentid INT, enquiryid VARCHAR(20))
BEGIN
  SELECT b.id, b.name, 0 AS parentid, 1 AS level, CAST(b.id AS CHAR) AS value, '' AS parentname,
         IF(EXISTS (SELECT 1 FROM db_mktg.enqbseg e WHERE e.enqid = NULLIF(enquiryid, '') AND e.segmentid = b.id), 'true', 'false') AS selected
    FROM businesssegment b WHERE b.isactive = 1 AND (IFNULL(segmentid, 0) = 0 OR b.id = segmentid) ORDER BY b.id;
END //

CREATE PROCEDURE pr_getquotebusinesssegmentlist(coid INT, userid INT, segmentid INT, quoteid VARCHAR(20))
BEGIN
  SELECT b.id, b.name, 0 AS parentid, 1 AS level, CAST(b.id AS CHAR) AS value, '' AS parentname,
         IF(EXISTS (SELECT 1 FROM db_mktg.quotebseg q WHERE q.quoteid = NULLIF(quoteid, '') AND q.segmentid = b.id), 'true', 'false') AS selected
    FROM businesssegment b WHERE b.isactive = 1 AND (IFNULL(segmentid, 0) = 0 OR b.id = segmentid) ORDER BY b.id;
END //

DELIMITER ;
