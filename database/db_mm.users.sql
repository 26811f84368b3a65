-- db_mm, item-category rights of users and roles (the rights are kept in db_general.itemcategoryrights): the screen's lists and the reads.

DELIMITER //

-- The users, the roles and the item categories (a tree by parentid) of the rights screen.
CREATE PROCEDURE pr_commonapiitemcategoryrights(coid INT, boid INT)
BEGIN
  SELECT u.id, u.username, u.name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT r.id, r.name FROM db_general.roles r ORDER BY r.id;
  SELECT c.id, c.parentid, c.code, c.name FROM itemcategory c
   WHERE c.isactive = 1 AND (IFNULL(coid, 0) = 0 OR c.coid = coid OR c.coid IS NULL) ORDER BY c.parentid, c.name;
END //

-- The item categories (categoryid and those under it; all when 0), each with whether the user may use it.
CREATE PROCEDURE pr_getitemcategoryuserrights(coid INT, boid INT, userid INT, categoryid INT)
BEGIN
  SELECT c.id AS itemcategoryid, c.parentid, c.code, c.name, userid AS userid,
         EXISTS (SELECT 1 FROM db_general.itemcategoryrights r WHERE r.type = 'U' AND r.refid = userid AND r.itemcategoryid = c.id) AS hasright
    FROM itemcategory c
   WHERE c.isactive = 1 AND (IFNULL(categoryid, 0) = 0 OR c.id = categoryid OR c.parentid = categoryid)
   ORDER BY c.parentid, c.name;
END //

-- The same for a role (userid names the role).
CREATE PROCEDURE pr_getitemcategoryrolerights(coid INT, boid INT, userid INT, categoryid INT)
BEGIN
  SELECT c.id AS itemcategoryid, c.parentid, c.code, c.name, userid AS roleid,
         EXISTS (SELECT 1 FROM db_general.itemcategoryrights r WHERE r.type = 'R' AND r.refid = userid AND r.itemcategoryid = c.id) AS hasright
    FROM itemcategory c
   WHERE c.isactive = 1 AND (IFNULL(categoryid, 0) = 0 OR c.id = categoryid OR c.parentid = categoryid)
   ORDER BY c.parentid, c.name;
END //

DELIMITER ;
