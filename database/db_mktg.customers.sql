-- db_mktg: the duplicate check of the customer, prospect and supplier screens.
DELIMITER //

-- The other parties of type (C customer, P prospect, S supplier; all types when blank) that have this phone (mobile or phone
-- number) or this e-mail; id is the party being edited (none: no rows).
CREATE PROCEDURE pr_checkduplicate_customer_prospect_supplier_emailphone(coid INT, boid INT, userid INT, type CHAR(1), phone VARCHAR(50),
                                                                         email VARCHAR(200), id BIGINT)
BEGIN
  SELECT p.id, p.partytype, p.name, p.mobile_number, p.phone_number, p.email
    FROM db_masters.party p
   WHERE (IFNULL(type, '') = '' OR p.partytype = type) AND p.id <> IFNULL(id, 0) AND (IFNULL(coid, 0) = 0 OR p.coid = coid)
     AND ((IFNULL(phone, '') <> '' AND (p.mobile_number = phone OR p.phone_number = phone)) OR (IFNULL(email, '') <> '' AND p.email = email));
END //

DELIMITER ;
