-- db_ppc, for sales work orders: the PPC-stage trees of the SWO screen over the stage tables of the PPC module
-- (ppc_stages_status, ppc_stages, ppc_stageparam, ppc_paramradio), with the values saved on SWO lines (db_sop.saleworkorderparam).

DELIMITER //

-- The stage tree with the values of work order woid and item itemid: tabs; stages (checked when a value of theirs is saved);
-- parameters (typeid, query of a drop-down, value1/value2); radio options.
CREATE PROCEDURE pr_workorderwise_ppcstages_new(coid INT, boid INT, woid INT, itemid INT)
BEGIN
  SELECT t.id AS tabid, t.tabname, t.tabclass, t.iscalendarreqd FROM ppc_stages_status t ORDER BY t.id;
  SELECT s.id AS stageid, s.stagename, s.statusid AS tabid,
         EXISTS (SELECT 1 FROM db_sop.saleworkorderparam v WHERE v.woid = woid AND v.itemid = itemid AND v.stageid = s.id) AS isstagechecked,
         s.statusid AS ppc_stages_statusid, NULL AS closedondate, '' AS closedattime, 0 AS complete, NULL AS StartDate, '' AS StartTime, s.isparent
    FROM ppc_stages s ORDER BY s.id;
  SELECT p.id AS paramid, p.paramname, p.stageid, s.statusid AS tabid, p.typeid, p.typename, p.querytxt, v.value1, v.value2, p.columnlength,
         p.columnwidth, p.isreadonly, IFNULL(v.id, p.id) AS paramuniqid, p.stageid AS stages_id
    FROM ppc_stageparam p JOIN ppc_stages s ON s.id = p.stageid
         LEFT JOIN db_sop.saleworkorderparam v ON v.woid = woid AND v.itemid = itemid AND v.paramid = p.id
   ORDER BY p.id;
  SELECT r.id AS radioid, r.radioname, r.radiovalue, r.stageparamid FROM ppc_paramradio r ORDER BY r.id;
END //

-- The same tree without values (the older SWO screen).
CREATE PROCEDURE pr_workorderwise_ppcstages(coid INT, boid INT)
BEGIN
  CALL pr_workorderwise_ppcstages_new(coid, boid, 0, 0);
END //

DELIMITER ;
