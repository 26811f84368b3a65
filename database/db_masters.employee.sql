-- Employee master: the detail tables of an employee (db_masters.employee is in db_masters.sql) and the procedures of
-- api/HR/Employee. Payroll reads emp_salary (the employee's heads, grade and gross pay).
CREATE TABLE emp_healthcard (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, bloodgroup VARCHAR(200), rhfactor VARCHAR(200), heightcm DECIMAL(18,2),
  weightkg DECIMAL(18,2), eyesight VARCHAR(200), soscontactname VARCHAR(200), sosdoctorname VARCHAR(200), sosdoctorno VARCHAR(200),
  powerusingglasses VARCHAR(200), lastcheckup DATE, nextcheckup DATE, allergies VARCHAR(200), healthinscoid INT, healthinsvalidupto DATE,
  isactive TINYINT(1), createdby INT, createdon DATETIME, modifiedby INT, modifiedon DATETIME, deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE emp_splstatus (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, splstatusid INT, isactive TINYINT(1), createdby INT, createdon DATETIME, modifiedby INT,
  modifiedon DATETIME, deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE emp_divyang (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, name VARCHAR(200), isactive TINYINT(1), createdby INT, createdon DATETIME, modifiedby INT,
  modifiedon DATETIME, deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE emp_education (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, qualificationid INT, institute VARCHAR(200), passingyear INT, grades VARCHAR(200),
  remarks VARCHAR(200));
CREATE TABLE emp_experience (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, organization VARCHAR(200), totexpyy INT, totexpmm INT, relevantexpyy INT,
  relevantexpmm INT, positionheld VARCHAR(200), reportingto VARCHAR(200), remarks VARCHAR(200), expfrom DATE, expto DATE, deptid INT);
CREATE TABLE emp_dependant (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, dependenttype VARCHAR(200), name VARCHAR(200), dependant_dob DATE, genderid INT,
  dependentpercent DECIMAL(18,2), dependant_addr VARCHAR(200), dependant_contact VARCHAR(200), guardian_name VARCHAR(200),
  dependant_bloodgroup VARCHAR(200), relationid INT);
CREATE TABLE emp_referral (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, name VARCHAR(200), organization VARCHAR(200), contactno VARCHAR(200),
  ref_email VARCHAR(200));
CREATE TABLE emp_assets (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, assettypeid INT, name VARCHAR(200), wtystatus VARCHAR(200), assetvalue DECIMAL(18,2),
  issuedate DATE, returndate DATE, returnstatusid INT, assetremarks VARCHAR(200), isactive TINYINT(1), createdby INT, createdon DATETIME);
CREATE TABLE emp_salary (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, catgid INT, headid INT, gradeid INT, grosspay DECIMAL(18,2), grosspercentage DECIMAL(18,2),
  amount DECIMAL(18,2), isactive TINYINT(1), coid INT, boid INT, createdby INT, createdon DATETIME, modifiedby INT, modifiedon DATETIME,
  deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE emp_training (
  id INT AUTO_INCREMENT PRIMARY KEY, empid INT, organisation VARCHAR(200), current_org VARCHAR(200), in_the_year INT,
  trainingperiod VARCHAR(200), topic VARCHAR(200), status VARCHAR(200));

DELIMITER //

-- statementtype Insert adds the employee (the one row of employee) with its detail rows; Update changes the employee that the row's id
-- names and replaces its detail rows. An empty name, or an employee number that another employee of the company has, answers id 0.
CREATE PROCEDURE pr_saveemployee(statementtype VARCHAR(20), employee LONGTEXT, employeehealth LONGTEXT, divyang LONGTEXT, emp_splstatus LONGTEXT, emp_eduction LONGTEXT, emp_experience LONGTEXT, emp_relation LONGTEXT, emp_referals LONGTEXT, emp_assets LONGTEXT, emp_salary LONGTEXT, emp_training LONGTEXT,
                                 coid INT, boid INT, fyid INT, userid INT, flag TINYINT(1))
BEGIN
  DECLARE v_id INT;
  DECLARE v_empno VARCHAR(200);
  CREATE TEMPORARY TABLE tmp_emp AS
    SELECT 
           NULLIF(j.id, '') AS id, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, j.empno, j.empname,
           NULLIF(j.designationid, '') AS designationid, j.current_address1, j.current_address2,
           NULLIF(j.current_state, '') AS current_state, NULLIF(j.current_city, '') AS current_city,
           NULLIF(j.current_country, '') AS current_country, j.permanent_address1, j.permanent_address2,
           NULLIF(j.permanent_state, '') AS permanent_state, NULLIF(j.permanent_city, '') AS permanent_city,
           NULLIF(j.permanent_country, '') AS permanent_country, NULLIF(j.religion, '') AS religion, NULLIF(j.deptid, '') AS deptid,
           NULLIF(j.genderid, '') AS genderid, j.aadharno, j.nameinaadhar, j.nameinbank, j.mobile_no, j.other_phone,
           db_general.fn_todate(j.dob) AS dob, db_general.fn_todate(j.doj) AS doj, NULLIF(j.marital_statusid, '') AS marital_statusid,
           IFNULL(j.esiflag, '') IN ('1', 'true') AS esiflag, j.esino, IFNULL(j.pfflag, '') IN ('1', 'true') AS pfflag, j.pfno,
           NULLIF(j.pfrate, '') AS pfrate, NULLIF(j.fpfrate, '') AS fpfrate, j.uan, db_general.fn_todate(j.pfjoiningdate) AS pfjoiningdate,
           db_general.fn_todate(j.esijoiningdate) AS esijoiningdate, j.domicile, j.citizen_of,
           NULLIF(j.esidispensaryid, '') AS esidispensaryid, j.voterid, j.passportno, j.passportissuedat,
           db_general.fn_todate(j.passportvalidupto) AS passportvalidupto, j.divinglicense_no, j.issuedat,
           db_general.fn_todate(j.validupto) AS validupto, NULLIF(j.bankid, '') AS bankid, j.bankacno, j.bankbranch, j.bankifsc,
           j.sports_ncc_info, j.civildefenceinfo, j.csrinfo, j.biometric_code, NULLIF(j.source, '') AS source, j.referral_remarks, j.email,
           j.father_husbandname, j.mothername, NULLIF(j.probperiod, '') AS probperiod, NULLIF(j.noticeperiod, '') AS noticeperiod,
           db_general.fn_todate(j.confirmedon) AS confirmedon, NULLIF(j.statusid, '') AS statusid,
           db_general.fn_todate(j.appraisalduedate) AS appraisalduedate, j.pan, db_general.fn_todate(j.dol) AS dol, j.reasonofdol,
           NULLIF(j.emptype, '') AS emptype, IFNULL(j.activelwf, '') IN ('1', 'true') AS activelwf, NULLIF(j.verticalid, '') AS verticalid,
           NULLIF(j.accountid, '') AS accountid, NULLIF(j.shiftid, '') AS shiftid
      FROM JSON_TABLE(IFNULL(employee, '[]'), '$[*]' COLUMNS(
         id VARCHAR(200) PATH '$.id', coid VARCHAR(200) PATH '$.coid', boid VARCHAR(200) PATH '$.boid', empno VARCHAR(200) PATH '$.empno',
         empname VARCHAR(200) PATH '$.empname', designationid VARCHAR(200) PATH '$.designationid',
         current_address1 VARCHAR(200) PATH '$.current_address1', current_address2 VARCHAR(200) PATH '$.current_address2',
         current_state VARCHAR(200) PATH '$.current_state', current_city VARCHAR(200) PATH '$.current_city',
         current_country VARCHAR(200) PATH '$.current_country', permanent_address1 VARCHAR(200) PATH '$.permanent_address1',
         permanent_address2 VARCHAR(200) PATH '$.permanent_address2', permanent_state VARCHAR(200) PATH '$.permanent_state',
         permanent_city VARCHAR(200) PATH '$.permanent_city', permanent_country VARCHAR(200) PATH '$.permanent_country',
         religion VARCHAR(200) PATH '$.religion', deptid VARCHAR(200) PATH '$.deptid', genderid VARCHAR(200) PATH '$.genderid',
         aadharno VARCHAR(200) PATH '$.aadharno', nameinaadhar VARCHAR(200) PATH '$.nameinaadhar',
         nameinbank VARCHAR(200) PATH '$.nameinbank', mobile_no VARCHAR(200) PATH '$.mobile_no',
         other_phone VARCHAR(200) PATH '$.other_phone', dob VARCHAR(200) PATH '$.dob', doj VARCHAR(200) PATH '$.doj',
         marital_statusid VARCHAR(200) PATH '$.marital_statusid', esiflag VARCHAR(200) PATH '$.esiflag', esino VARCHAR(200) PATH '$.esino',
         pfflag VARCHAR(200) PATH '$.pfflag', pfno VARCHAR(200) PATH '$.pfno', pfrate VARCHAR(200) PATH '$.pfrate',
         fpfrate VARCHAR(200) PATH '$.fpfrate', uan VARCHAR(200) PATH '$.uan', pfjoiningdate VARCHAR(200) PATH '$.pfjoiningdate',
         esijoiningdate VARCHAR(200) PATH '$.esijoiningdate', domicile VARCHAR(200) PATH '$.domicile',
         citizen_of VARCHAR(200) PATH '$.citizen_of', esidispensaryid VARCHAR(200) PATH '$.esidispensaryid',
         voterid VARCHAR(200) PATH '$.voterid', passportno VARCHAR(200) PATH '$.passportno',
         passportissuedat VARCHAR(200) PATH '$.passportissuedat', passportvalidupto VARCHAR(200) PATH '$.passportvalidupto',
         divinglicense_no VARCHAR(200) PATH '$.divinglicense_no', issuedat VARCHAR(200) PATH '$.issuedat',
         validupto VARCHAR(200) PATH '$.validupto', bankid VARCHAR(200) PATH '$.bankid', bankacno VARCHAR(200) PATH '$.bankacno',
         bankbranch VARCHAR(200) PATH '$.bankbranch', bankifsc VARCHAR(200) PATH '$.bankifsc',
         sports_ncc_info VARCHAR(200) PATH '$.sports_ncc_info', civildefenceinfo VARCHAR(200) PATH '$.civildefenceinfo',
         csrinfo VARCHAR(200) PATH '$.csrinfo', biometric_code VARCHAR(200) PATH '$.biometric_code', source VARCHAR(200) PATH '$.source',
         referral_remarks VARCHAR(200) PATH '$.referral_remarks', email VARCHAR(200) PATH '$.email',
         father_husbandname VARCHAR(200) PATH '$.father_husbandname', mothername VARCHAR(200) PATH '$.mothername',
         probperiod VARCHAR(200) PATH '$.probperiod', noticeperiod VARCHAR(200) PATH '$.noticeperiod',
         confirmedon VARCHAR(200) PATH '$.confirmedon', statusid VARCHAR(200) PATH '$.statusid',
         appraisalduedate VARCHAR(200) PATH '$.appraisalduedate', pan VARCHAR(200) PATH '$.pan', dol VARCHAR(200) PATH '$.dol',
         reasonofdol VARCHAR(200) PATH '$.reasonofdol', emptype VARCHAR(200) PATH '$.emptype', activelwf VARCHAR(200) PATH '$.activelwf',
         verticalid VARCHAR(200) PATH '$.verticalid', accountid VARCHAR(200) PATH '$.accountid', shiftid VARCHAR(200) PATH '$.shiftid')) j;
  SELECT t.id, t.empno INTO v_id, v_empno FROM tmp_emp t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_emp t WHERE IFNULL(t.empname, '') <> '') <> 1 THEN
    SELECT 0 AS id, 'One employee with a name is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM employee e WHERE e.id = v_id) THEN
    SELECT 0 AS id, 'Employee not found' AS message;
  ELSEIF IFNULL(v_empno, '') <> '' AND EXISTS (SELECT 1 FROM employee e WHERE e.empno = v_empno AND e.coid <=> coid
                                                 AND (statementtype = 'Insert' OR e.id <> v_id)) THEN
    SELECT 0 AS id, 'Employee number already exists' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO employee (empname, createdby) SELECT t.empname, userid FROM tmp_emp t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE employee e SET e.modifiedby = userid, e.modifiedon = NOW() WHERE e.id = v_id;
    END IF;
    UPDATE employee e JOIN tmp_emp t SET 
           e.coid = t.coid, e.boid = t.boid, e.empno = t.empno, e.empname = t.empname, e.designationid = t.designationid,
           e.current_address1 = t.current_address1, e.current_address2 = t.current_address2, e.current_state = t.current_state,
           e.current_city = t.current_city, e.current_country = t.current_country, e.permanent_address1 = t.permanent_address1,
           e.permanent_address2 = t.permanent_address2, e.permanent_state = t.permanent_state, e.permanent_city = t.permanent_city,
           e.permanent_country = t.permanent_country, e.religion = t.religion, e.deptid = t.deptid, e.genderid = t.genderid,
           e.aadharno = t.aadharno, e.nameinaadhar = t.nameinaadhar, e.nameinbank = t.nameinbank, e.mobile_no = t.mobile_no,
           e.other_phone = t.other_phone, e.dob = t.dob, e.doj = t.doj, e.marital_statusid = t.marital_statusid, e.esiflag = t.esiflag,
           e.esino = t.esino, e.pfflag = t.pfflag, e.pfno = t.pfno, e.pfrate = t.pfrate, e.fpfrate = t.fpfrate, e.uan = t.uan,
           e.pfjoiningdate = t.pfjoiningdate, e.esijoiningdate = t.esijoiningdate, e.domicile = t.domicile, e.citizen_of = t.citizen_of,
           e.esidispensaryid = t.esidispensaryid, e.voterid = t.voterid, e.passportno = t.passportno,
           e.passportissuedat = t.passportissuedat, e.passportvalidupto = t.passportvalidupto, e.divinglicense_no = t.divinglicense_no,
           e.issuedat = t.issuedat, e.validupto = t.validupto, e.bankid = t.bankid, e.bankacno = t.bankacno, e.bankbranch = t.bankbranch,
           e.bankifsc = t.bankifsc, e.sports_ncc_info = t.sports_ncc_info, e.civildefenceinfo = t.civildefenceinfo, e.csrinfo = t.csrinfo,
           e.biometric_code = t.biometric_code, e.source = t.source, e.referral_remarks = t.referral_remarks, e.email = t.email,
           e.father_husbandname = t.father_husbandname, e.mothername = t.mothername, e.probperiod = t.probperiod,
           e.noticeperiod = t.noticeperiod, e.confirmedon = t.confirmedon, e.statusid = t.statusid,
           e.appraisalduedate = t.appraisalduedate, e.pan = t.pan, e.dol = t.dol, e.reasonofdol = t.reasonofdol, e.emptype = t.emptype,
           e.activelwf = t.activelwf, e.verticalid = t.verticalid, e.accountid = t.accountid, e.shiftid = t.shiftid WHERE e.id = v_id;
    UPDATE employee e SET e.coid = IFNULL(e.coid, coid), e.boid = IFNULL(e.boid, boid) WHERE e.id = v_id;
    DELETE d FROM emp_healthcard d WHERE d.empid = v_id;
    INSERT INTO emp_healthcard (
          bloodgroup, rhfactor, heightcm, weightkg, eyesight, soscontactname, sosdoctorname, sosdoctorno, powerusingglasses, lastcheckup,
          nextcheckup, allergies, healthinscoid, healthinsvalidupto, isactive, empid)
      SELECT 
          j.bloodgroup, j.rhfactor, NULLIF(j.heightcm, ''), NULLIF(j.weightkg, ''), j.eyesight, j.soscontactname, j.sosdoctorname,
          j.sosdoctorno, j.powerusingglasses, db_general.fn_todate(j.lastcheckup), db_general.fn_todate(j.nextcheckup), j.allergies,
          NULLIF(j.healthinscoid, ''), db_general.fn_todate(j.healthinsvalidupto), IFNULL(j.isactive, '1') IN ('1', 'true'), v_id
        FROM JSON_TABLE(IFNULL(employeehealth, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', bloodgroup VARCHAR(200) PATH '$.bloodgroup', rhfactor VARCHAR(200) PATH '$.rhfactor',
             heightcm VARCHAR(200) PATH '$.heightcm', weightkg VARCHAR(200) PATH '$.weightkg', eyesight VARCHAR(200) PATH '$.eyesight',
             soscontactname VARCHAR(200) PATH '$.soscontactname', sosdoctorname VARCHAR(200) PATH '$.sosdoctorname',
             sosdoctorno VARCHAR(200) PATH '$.sosdoctorno', powerusingglasses VARCHAR(200) PATH '$.powerusingglasses',
             lastcheckup VARCHAR(200) PATH '$.lastcheckup', nextcheckup VARCHAR(200) PATH '$.nextcheckup',
             allergies VARCHAR(200) PATH '$.allergies', healthinscoid VARCHAR(200) PATH '$.healthinscoid',
             healthinsvalidupto VARCHAR(200) PATH '$.healthinsvalidupto', isactive VARCHAR(200) PATH '$.isactive')) j;
    DELETE d FROM emp_divyang d WHERE d.empid = v_id;
    INSERT INTO emp_divyang (name, isactive, createdby, createdon, empid)
      SELECT j.name, IFNULL(j.isactive, '1') IN ('1', 'true'), userid, NOW(), v_id
        FROM JSON_TABLE(IFNULL(divyang, '[]'), '$[*]' COLUMNS(name VARCHAR(200) PATH '$.name', isactive VARCHAR(200) PATH '$.isactive')) j;
    DELETE d FROM emp_splstatus d WHERE d.empid = v_id;
    INSERT INTO emp_splstatus (
          splstatusid, isactive, empid)
      SELECT 
          NULLIF(j.splstatusid, ''), IFNULL(j.isactive, '1') IN ('1', 'true'), v_id
        FROM JSON_TABLE(IFNULL(emp_splstatus, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', splstatusid VARCHAR(200) PATH '$.splstatusid', isactive VARCHAR(200) PATH '$.isactive')) j;
    DELETE d FROM emp_education d WHERE d.empid = v_id;
    INSERT INTO emp_education (
          qualificationid, institute, passingyear, grades, remarks, empid)
      SELECT 
          NULLIF(j.qualificationid, ''), j.institute, NULLIF(j.passingyear, ''), j.grades, j.remarks, v_id
        FROM JSON_TABLE(IFNULL(emp_eduction, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', qualificationid VARCHAR(200) PATH '$.qualificationid', institute VARCHAR(200) PATH '$.institute',
             passingyear VARCHAR(200) PATH '$.passingyear', grades VARCHAR(200) PATH '$.grades', remarks VARCHAR(200) PATH '$.remarks')) j;
    DELETE d FROM emp_experience d WHERE d.empid = v_id;
    INSERT INTO emp_experience (
          organization, totexpyy, totexpmm, relevantexpyy, relevantexpmm, positionheld, reportingto, remarks, expfrom, expto, deptid, empid)
      SELECT 
          j.organization, NULLIF(j.totexpyy, ''), NULLIF(j.totexpmm, ''), NULLIF(j.relevantexpyy, ''), NULLIF(j.relevantexpmm, ''),
          j.positionheld, j.reportingto, j.remarks, db_general.fn_todate(j.expfrom), db_general.fn_todate(j.expto), NULLIF(j.deptid, ''), v_id
        FROM JSON_TABLE(IFNULL(emp_experience, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', organization VARCHAR(200) PATH '$.organization', totexpyy VARCHAR(200) PATH '$.totexpyy',
             totexpmm VARCHAR(200) PATH '$.totexpmm', relevantexpyy VARCHAR(200) PATH '$.relevantexpyy',
             relevantexpmm VARCHAR(200) PATH '$.relevantexpmm', positionheld VARCHAR(200) PATH '$.positionheld',
             reportingto VARCHAR(200) PATH '$.reportingto', remarks VARCHAR(200) PATH '$.remarks', expfrom VARCHAR(200) PATH '$.expfrom',
             expto VARCHAR(200) PATH '$.expto', deptid VARCHAR(200) PATH '$.deptid')) j;
    DELETE d FROM emp_dependant d WHERE d.empid = v_id;
    INSERT INTO emp_dependant (
          dependenttype, name, dependant_dob, genderid, dependentpercent, dependant_addr, dependant_contact, guardian_name,
          dependant_bloodgroup, relationid, empid)
      SELECT 
          j.dependenttype, j.name, db_general.fn_todate(j.dependant_dob), NULLIF(j.genderid, ''), NULLIF(j.dependentpercent, ''),
          j.dependant_addr, j.dependant_contact, j.guardian_name, j.dependant_bloodgroup, NULLIF(j.relationid, ''), v_id
        FROM JSON_TABLE(IFNULL(emp_relation, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', dependenttype VARCHAR(200) PATH '$.dependenttype', name VARCHAR(200) PATH '$.name',
             dependant_dob VARCHAR(200) PATH '$.dependant_dob', genderid VARCHAR(200) PATH '$.genderid',
             dependentpercent VARCHAR(200) PATH '$.dependentpercent', dependant_addr VARCHAR(200) PATH '$.dependant_addr',
             dependant_contact VARCHAR(200) PATH '$.dependant_contact', guardian_name VARCHAR(200) PATH '$.guardian_name',
             dependant_bloodgroup VARCHAR(200) PATH '$.dependant_bloodgroup', relationid VARCHAR(200) PATH '$.relationid')) j;
    DELETE d FROM emp_referral d WHERE d.empid = v_id;
    INSERT INTO emp_referral (
          name, organization, contactno, ref_email, empid)
      SELECT 
          j.name, j.organization, j.contactno, j.ref_email, v_id
        FROM JSON_TABLE(IFNULL(emp_referals, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', name VARCHAR(200) PATH '$.name', organization VARCHAR(200) PATH '$.organization',
             contactno VARCHAR(200) PATH '$.contactno', ref_email VARCHAR(200) PATH '$.ref_email')) j;
    DELETE d FROM emp_assets d WHERE d.empid = v_id;
    INSERT INTO emp_assets (
          assettypeid, name, wtystatus, assetvalue, issuedate, returndate, returnstatusid, assetremarks, isactive, empid)
      SELECT 
          NULLIF(j.assettypeid, ''), j.name, j.wtystatus, NULLIF(j.assetvalue, ''), db_general.fn_todate(j.issuedate),
          db_general.fn_todate(j.returndate), NULLIF(j.returnstatusid, ''), j.assetremarks, IFNULL(j.isactive, '1') IN ('1', 'true'), v_id
        FROM JSON_TABLE(IFNULL(emp_assets, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', assettypeid VARCHAR(200) PATH '$.assettypeid', name VARCHAR(200) PATH '$.name',
             wtystatus VARCHAR(200) PATH '$.wtystatus', assetvalue VARCHAR(200) PATH '$.assetvalue', issuedate VARCHAR(200) PATH '$.issuedate',
             returndate VARCHAR(200) PATH '$.returndate', returnstatusid VARCHAR(200) PATH '$.returnstatusid',
             assetremarks VARCHAR(200) PATH '$.assetremarks', isactive VARCHAR(200) PATH '$.isactive')) j;
    DELETE d FROM emp_salary d WHERE d.empid = v_id;
    INSERT INTO emp_salary (
          catgid, headid, gradeid, grosspay, grosspercentage, amount, isactive, coid, boid, empid)
      SELECT 
          NULLIF(j.catgid, ''), NULLIF(j.headid, ''), NULLIF(j.gradeid, ''), NULLIF(j.grosspay, ''), NULLIF(j.grosspercentage, ''),
          NULLIF(j.amount, ''), IFNULL(j.isactive, '1') IN ('1', 'true'), NULLIF(j.coid, ''), NULLIF(j.boid, ''), v_id
        FROM JSON_TABLE(IFNULL(emp_salary, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', catgid VARCHAR(200) PATH '$.catgid', headid VARCHAR(200) PATH '$.headid',
             gradeid VARCHAR(200) PATH '$.gradeid', grosspay VARCHAR(200) PATH '$.grosspay',
             grosspercentage VARCHAR(200) PATH '$.grosspercentage', amount VARCHAR(200) PATH '$.amount',
             isactive VARCHAR(200) PATH '$.isactive', coid VARCHAR(200) PATH '$.coid', boid VARCHAR(200) PATH '$.boid')) j;
    DELETE d FROM emp_training d WHERE d.empid = v_id;
    INSERT INTO emp_training (
          organisation, current_org, in_the_year, trainingperiod, topic, status, empid)
      SELECT 
          j.organisation, j.current_org, NULLIF(j.in_the_year, ''), j.trainingperiod, j.topic, j.status, v_id
        FROM JSON_TABLE(IFNULL(emp_training, '[]'), '$[*]' COLUMNS(
             id VARCHAR(200) PATH '$.id', organisation VARCHAR(200) PATH '$.organisation', current_org VARCHAR(200) PATH '$.current_org',
             in_the_year VARCHAR(200) PATH '$.in_the_year', trainingperiod VARCHAR(200) PATH '$.trainingperiod',
             topic VARCHAR(200) PATH '$.topic', status VARCHAR(200) PATH '$.status')) j;
    SELECT e.id, e.empno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message FROM employee e WHERE e.id = v_id;
  END IF;
  DROP TEMPORARY TABLE tmp_emp;
END //

-- The employee, then its health card, special status, education, experience, dependants, referrals, assets, salary heads, training
-- records and uploaded documents.
CREATE PROCEDURE pr_getemployeedata(coid INT, boid INT, userid BIGINT, fyid INT, empid BIGINT)
BEGIN
  SELECT e.* FROM employee e WHERE e.id = empid;
  SELECT 
         d.id, d.empid, d.bloodgroup, d.rhfactor, d.heightcm, d.weightkg, d.eyesight, d.soscontactname, d.sosdoctorname, d.sosdoctorno,
         d.powerusingglasses, d.lastcheckup, d.nextcheckup, d.allergies, d.healthinscoid, d.healthinsvalidupto, d.isactive, d.createdby,
         d.createdon, d.modifiedby, d.modifiedon, d.deactivatedby, d.deactivatedon FROM emp_healthcard d WHERE d.empid = empid ORDER BY d.id;
  SELECT 
         d.id, d.empid, d.splstatusid, d.isactive, d.createdby, d.createdon, d.modifiedby, d.modifiedon, d.deactivatedby, d.deactivatedon FROM emp_splstatus d WHERE d.empid = empid ORDER BY d.id;
  SELECT 
         d.id, d.empid, d.qualificationid, d.institute, d.passingyear, d.grades, d.remarks FROM emp_education d WHERE d.empid = empid ORDER BY d.id;
  SELECT 
         d.id, d.empid, d.organization, d.totexpyy, d.totexpmm, d.relevantexpyy, d.relevantexpmm, d.positionheld, d.reportingto, d.remarks,
         d.expfrom, d.expto, d.deptid FROM emp_experience d WHERE d.empid = empid ORDER BY d.id;
  SELECT 
         d.id, d.empid, d.dependenttype, d.name, d.dependant_dob, d.genderid, d.dependentpercent, d.dependant_addr, d.dependant_contact,
         d.guardian_name, d.dependant_bloodgroup, d.relationid FROM emp_dependant d WHERE d.empid = empid ORDER BY d.id;
  SELECT 
         d.id, d.empid, d.name, d.organization, d.contactno, d.ref_email FROM emp_referral d WHERE d.empid = empid ORDER BY d.id;
  SELECT 
         d.id, d.empid, d.assettypeid, d.name, d.wtystatus, d.assetvalue, d.issuedate, d.returndate, d.returnstatusid, d.assetremarks,
         d.isactive, d.createdby, d.createdon FROM emp_assets d WHERE d.empid = empid ORDER BY d.id;
  SELECT 
         d.id, d.empid, d.catgid, d.headid, d.gradeid, d.grosspay, d.grosspercentage, d.amount, d.isactive, d.coid, d.boid, d.createdby,
         d.createdon, d.modifiedby, d.modifiedon, d.deactivatedby, d.deactivatedon FROM emp_salary d WHERE d.empid = empid ORDER BY d.id;
  SELECT 
         d.id, d.empid, d.organisation, d.current_org, d.in_the_year, d.trainingperiod, d.topic, d.status FROM emp_training d WHERE d.empid = empid ORDER BY d.id;
  SELECT u.id, u.empid, u.filename, u.imageinfo, u.createdby, u.createdon FROM db_hr.emp_uploadinfo u WHERE u.empid = empid ORDER BY u.id;
  SELECT d.id, d.empid, d.name, d.isactive, d.createdby, d.createdon FROM emp_divyang d WHERE d.empid = empid ORDER BY d.id;
END //

-- A page of the employees (number, name, mobile or e-mail LIKE search), then the total count.
CREATE PROCEDURE pr_getemployeelist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS e.id, e.empno, e.empname, e.deptid, e.designationid, e.mobile_no, e.email, e.doj, e.statusid, e.isactive,
         e.coid, e.boid
    FROM employee e
   WHERE (IFNULL(coid, 0) = 0 OR e.coid = coid)
     AND (IFNULL(search, '') = '' OR e.empname LIKE CONCAT('%', search, '%') OR e.empno LIKE CONCAT('%', search, '%')
          OR e.mobile_no LIKE CONCAT('%', search, '%') OR e.email LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'empname', e.empname, IF(sort = 'empno', e.empno, LPAD(e.id, 10, '0'))), NULL) DESC,
            IF(sort = 'empname', e.empname, IF(sort = 'empno', e.empno, LPAD(e.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The employees for reports: a page with their personal, PF/ESI and bank details and gross pay (sum of the salary heads), then the total.
CREATE PROCEDURE pr_getemployeelistforReports(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                              search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS e.id, e.empno, e.empname, e.father_husbandname, e.genderid, e.dob, e.doj, e.dol, e.deptid, e.designationid,
         e.mobile_no, e.email, e.aadharno, e.pan, e.pfflag, e.pfno, e.uan, e.esiflag, e.esino, e.bankacno, e.bankifsc, e.statusid, e.isactive,
         (SELECT SUM(s.amount) FROM emp_salary s WHERE s.empid = e.id AND IFNULL(s.isactive, 1) = 1) AS grosspay
    FROM employee e
   WHERE (IFNULL(coid, 0) = 0 OR e.coid = coid)
     AND (IFNULL(search, '') = '' OR e.empname LIKE CONCAT('%', search, '%') OR e.empno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'empname', e.empname, IF(sort = 'empno', e.empno, LPAD(e.id, 10, '0'))), NULL) DESC,
            IF(sort = 'empname', e.empname, IF(sort = 'empno', e.empno, LPAD(e.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The look-ups of the employee screen: the countries, the active employees (reporting to), the next employee number.
CREATE PROCEDURE pr_commonapiemployee(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT c.id, c.name FROM country c ORDER BY c.name;
  SELECT e.id, e.empno, e.empname FROM employee e WHERE (IFNULL(coid, 0) = 0 OR e.coid = coid) AND e.isactive = 1 ORDER BY e.empname;
  SELECT IFNULL(MAX(e.id), 0) + 1 AS nextempno FROM employee e;
END //

DELIMITER ;
