-- db_sop, GSTR-1: the outward supplies of the period from the sales invoices (db_sop.salesinvoice rows with an invno,
-- not cancelled, by invdate); a proforma (pino only) is not an invoice.

DELIMITER //

-- GSTR-1 of fromDate..toDate: the invoices (B2B when the buyer has a GSTIN, else B2C) with taxable value and taxes; then the HSN summary.
CREATE PROCEDURE pr_GetGSTR1_Data(coid INT, boid INT, fromDate DATE, toDate DATE)
BEGIN
  SELECT s.id AS invid, s.invno, s.invdate, s.customerid, IFNULL(s.billtocustomername, s.customername) AS customername,
         IFNULL(NULLIF(s.billtocustomergstno, ''), s.customergstno) AS gstin,
         IF(IFNULL(NULLIF(s.billtocustomergstno, ''), IFNULL(s.customergstno, '')) = '', 'B2C', 'B2B') AS supplytype,
         IFNULL(s.billtostate, s.state) AS placeofsupply, s.netamt AS taxablevalue, IFNULL(s.igstamt, 0) AS igstamt, IFNULL(s.cgstamt, 0) AS cgstamt,
         IFNULL(s.sgstamt, 0) AS sgstamt, s.invamt
    FROM salesinvoice s
   WHERE IFNULL(s.invno, '') <> '' AND s.cancelledon IS NULL AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
     AND (fromDate IS NULL OR s.invdate >= fromDate) AND (toDate IS NULL OR s.invdate <= toDate)
   ORDER BY s.invdate, s.id;
  SELECT IFNULL(i.hsncode, '') AS hsncode, SUM(d.qtytodispatch) AS quantity, SUM(d.netamt) AS taxablevalue, SUM(IFNULL(d.igstamt, 0)) AS igstamt,
         SUM(IFNULL(d.cgstamt, 0)) AS cgstamt, SUM(IFNULL(d.sgstamt, 0)) AS sgstamt, SUM(d.totalamt) AS totalvalue
    FROM salesinvoice s JOIN salesinvoicedetail d ON d.invid = s.id LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE IFNULL(s.invno, '') <> '' AND s.cancelledon IS NULL AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
     AND (fromDate IS NULL OR s.invdate >= fromDate) AND (toDate IS NULL OR s.invdate <= toDate)
   GROUP BY IFNULL(i.hsncode, '') ORDER BY 1;
END //

DELIMITER ;
