-- db_mm, for sales: GSTR-2 and GST utilization over the GRNs (db_mm.grn, grndetail, grnlevies) and their purchase
-- vouchers (db_accounts.purchasevoucher) of the purchase issue, and the sub-assemblies of a BOM over the BOMs (db_mm.bomheader/bomdetail,
-- pr_explode_into_tmp) of the BOM issue.

DELIMITER //

-- GSTR-2 of fromDate..toDate: the GRNs by grndate with supplier GSTIN, bill, taxable value (bill less tax) and taxes of their lines and levies,
-- and whether a purchase voucher was made for them; then the HSN summary of the lines.
CREATE PROCEDURE pr_GetPurchaseGST_Data(coid INT, boid INT, fromDate DATE, toDate DATE)
BEGIN
  SELECT g.id AS grnid, g.grnnumber, g.grndate, g.suplid, IFNULL(g.suplname, p.name) AS suppliername, p.gstin, g.billno, g.billdate,
         IFNULL(g.billamount, 0) - IFNULL(g.totaltaxamount, 0) AS taxablevalue,
         (SELECT IFNULL(SUM(d.igstamount), 0) FROM grndetail d WHERE d.grnid = g.id) + (SELECT IFNULL(SUM(l.igstamt), 0) FROM grnlevies l WHERE l.grnid = g.id) AS igstamt,
         (SELECT IFNULL(SUM(d.cgstamount), 0) FROM grndetail d WHERE d.grnid = g.id) + (SELECT IFNULL(SUM(l.cgstamt), 0) FROM grnlevies l WHERE l.grnid = g.id) AS cgstamt,
         (SELECT IFNULL(SUM(d.sgstamount), 0) FROM grndetail d WHERE d.grnid = g.id) + (SELECT IFNULL(SUM(l.sgstamt), 0) FROM grnlevies l WHERE l.grnid = g.id) AS sgstamt,
         g.billamount, EXISTS (SELECT 1 FROM db_accounts.purchasevoucher v WHERE v.grnid = g.id) AS vouchered
    FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE g.isactive = 1 AND (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (fromDate IS NULL OR g.grndate >= fromDate) AND (toDate IS NULL OR g.grndate <= toDate)
   ORDER BY g.grndate, g.id;
  SELECT IFNULL(d.hsncode, i.hsncode) AS hsncode, SUM(d.quantityreceived) AS quantity, SUM(d.quantityreceived * d.itemrate) AS value,
         SUM(IFNULL(d.igstamount, 0)) AS igstamt, SUM(IFNULL(d.cgstamount, 0)) AS cgstamt, SUM(IFNULL(d.sgstamount, 0)) AS sgstamt
    FROM grn g JOIN grndetail d ON d.grnid = g.id LEFT JOIN itemmaster i ON i.id = d.itemid
   WHERE g.isactive = 1 AND (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (fromDate IS NULL OR g.grndate >= fromDate) AND (toDate IS NULL OR g.grndate <= toDate)
   GROUP BY IFNULL(d.hsncode, i.hsncode) ORDER BY 1;
END //

-- GST utilization of fromDate..toDate, one row a tax (IGST, CGST, SGST): output tax of the sales invoices (db_sop.salesinvoice with an invno,
-- not cancelled), input tax of the GRNs that have a purchase voucher, the tax payable and the credit left.
CREATE PROCEDURE pr_GetGST_Utilization(coid INT, boid INT, fromDate DATE, toDate DATE)
BEGIN
  DECLARE v_oi, v_oc, v_os, v_ii, v_ic, v_is DECIMAL(18,2);
  SELECT IFNULL(SUM(s.igstamt), 0), IFNULL(SUM(s.cgstamt), 0), IFNULL(SUM(s.sgstamt), 0) INTO v_oi, v_oc, v_os
    FROM db_sop.salesinvoice s
   WHERE IFNULL(s.invno, '') <> '' AND s.cancelledon IS NULL AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
     AND (fromDate IS NULL OR s.invdate >= fromDate) AND (toDate IS NULL OR s.invdate <= toDate);
  SELECT IFNULL(SUM(d.igstamount), 0), IFNULL(SUM(d.cgstamount), 0), IFNULL(SUM(d.sgstamount), 0) INTO v_ii, v_ic, v_is
    FROM grn g JOIN grndetail d ON d.grnid = g.id
   WHERE g.isactive = 1 AND EXISTS (SELECT 1 FROM db_accounts.purchasevoucher v WHERE v.grnid = g.id) AND (IFNULL(coid, 0) = 0 OR g.coid = coid)
     AND (fromDate IS NULL OR g.grndate >= fromDate) AND (toDate IS NULL OR g.grndate <= toDate);
  SELECT t.taxhead, t.outputtax, t.inputtax, GREATEST(t.outputtax - t.inputtax, 0) AS payable, GREATEST(t.inputtax - t.outputtax, 0) AS creditleft
    FROM (SELECT 'IGST' AS taxhead, v_oi AS outputtax, v_ii AS inputtax UNION ALL SELECT 'CGST', v_oc, v_ic UNION ALL SELECT 'SGST', v_os, v_is) t;
END //

-- The sub-assemblies of a BOM: the components at any level that have a BOM of their own, with their quantity per unit of the product.
CREATE PROCEDURE pr_explod_bom_only_subassbly(coid INT, boid INT, bomid BIGINT)
BEGIN
  CALL pr_explode_into_tmp(NULL, bomid);
  SELECT x.id AS nodeid, x.parentid, x.level, x.itemid, i.itemcode, i.itemname, x.parentitemid, x.bomid, x.lineqty, x.qty
    FROM tmp_explode x LEFT JOIN itemmaster i ON i.id = x.itemid WHERE x.level > 0 AND x.bomid IS NOT NULL ORDER BY x.id;
  DROP TEMPORARY TABLE tmp_explode;
END //

DELIMITER ;
