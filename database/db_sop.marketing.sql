-- db_sop, marketing: the next proforma-invoice number of the marketing PI screen (db_mktg.quotepi).

DELIMITER //

CREATE PROCEDURE pr_getquotelastpino(coid INT, boid INT, fyid INT)
BEGIN
  SELECT CONCAT('PI/', COUNT(*) + 1) AS pino FROM db_mktg.quotepi p WHERE p.coid <=> coid;
END //

DELIMITER ;
