/*
 * Holds one employee master record as string properties. These cover identity and contact details,
 * two address sets, identity documents, bank details, statutory flags, employment terms and audit
 * fields. No property is typed, defaulted or validated, so any value, including null, is accepted
 * and passed on as text.
 */
using Microsoft.AspNetCore.Mvc;

namespace GalsaTo.Controllers.HR
{
    public class employeedtl
    {
        public string id { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string empno { get; set; }
        public string empname { get; set; }
        public string designationid { get; set; }
        /// <summary>
        /// Current and permanent addresses are separate field sets with the same shape. Nothing
        /// copies one into the other or requires both.
        /// </summary>
        public string current_address1 { get; set; }
        public string current_address2 { get; set; }
        public string current_state { get; set; }
        public string current_city { get; set; }
        public string current_country { get; set; }
        public string permanent_address1 { get; set; }
        public string permanent_address2 { get; set; }
        public string permanent_state { get; set; }
        public string permanent_city { get; set; }
        public string permanent_country { get; set; }
        public string religion { get; set; }
        public string deptid { get; set; }
        public string genderid { get; set; }
        public string aadharno { get; set; }
        public string nameinaadhar { get; set; }
        public string nameinbank { get; set; }
        public string mobile_no { get; set; }
        public string other_phone { get; set; }
        public string dob { get; set; }
        public string doj { get; set; }
        public string marital_statusid { get; set; }
        /// <summary>
        /// esiflag with esino, and pfflag with pfno, sit side by side as independent strings.
        /// Nothing in the class makes a number depend on its flag being set.
        /// </summary>
        public string esiflag { get; set; }
        public string esino { get; set; }
        public string pfflag { get; set; }
        public string pfno { get; set; }
        /// <summary>
        /// pfrate and fpfrate are strings, so they carry no numeric range or precision here.
        /// </summary>
        public string pfrate { get; set; }
        public string fpfrate { get; set; }
        public string uan { get; set; }
        public string pfjoiningdate { get; set; }
        public string esijoiningdate { get; set; }
        public string domicile { get; set; }
        public string citizen_of { get; set; }
        public string esidispensaryid { get; set; }
        public string voterid { get; set; }
        public string passportno { get; set; }
        public string passportissuedat { get; set; }
        public string passportvalidupto { get; set; }
        public string divinglicense_no { get; set; }
        public string issuedat { get; set; }
        public string validupto { get; set; }
        /// <summary>
        /// bankid, bankacno, bankbranch and bankifsc are separate strings with no format check.
        /// </summary>
        public string bankid { get; set; }
        public string bankacno { get; set; }
        public string bankbranch { get; set; }
        public string bankifsc { get; set; }
        public string sports_ncc_info { get; set; }
        public string civildefenceinfo { get; set; }
        public string csrinfo { get; set; }
        public string biometric_code { get; set; }
        /// <summary>
        /// The created, modified and deactivated pairs are plain strings; nothing here sets or
        /// timestamps them.
        /// </summary>
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
        public string source { get; set; }
        public string referral_remarks { get; set; }
        public string email { get; set; }
        public string father_husbandname { get; set; }
        public string mothername { get; set; }
        public string probperiod { get; set; }
        public string noticeperiod { get; set; }
        public string confirmedon { get; set; }
        public string statusid { get; set; }
        public string appraisalduedate { get; set; }
        public string pan { get; set; }
        /// <summary>
        /// dol and reasonofdol are independent strings; either may be filled without the other.
        /// </summary>
        public string dol { get; set; }
        public string reasonofdol { get; set; }
        public string emptype { get; set; }
        public string activelwf { get; set; }
        public string verticalid { get; set; }
        public string accountid { get; set; }
        public string shiftid { get; set; }
    }
}
