/*
 * Describes a three-level parameter tree. ParentCategory holds ChildCategory entries in children,
 * each ChildCategory holds SubChildCategory entries in subchildren, and each SubChildCategory can
 * carry its own dropdown options and radio button entries. jcnparameter stands apart as a flat
 * record keyed by template, woid, stage, item and parameter ids. All members are plain
 * auto-properties with no validation or initialisers, so every list stays null until something
 * assigns it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Http.HttpResults;
using System.Reflection.Emit;

namespace GalsaTo.Controllers.SOP {
    /// <summary>
    /// Every property is a non-nullable string with no initialiser, so each one is still null until
    /// set; the nullable annotation only drives compiler warnings and does not enforce a value at
    /// run time.
    /// </summary>
    public class jcnparameter
    {
        
        public string id { get; set; }
        public string templateid { get; set; }
        public string woid { get; set; }
        public string stageid { get; set; }
        public string itemid { get; set; }
        public string paramid { get; set; }
        public string value1 { get; set; }
        public string value2 { get; set; }
    }

    public class ParentCategory
    {
        public string? tabid { get; set; }
        public string? tabname { get; set; }
        public string? tabclass { get; set; }
        public string? iscalendarreqd { get; set; }
        /// <summary>
        /// Null until assigned, so code walking the tree must tell an unfilled tab (null) from a
        /// tab with no children (empty list).
        /// </summary>
        public List<ChildCategory> children { get; set; }
    }
    public class ChildCategory
    {
        public string? stageid { get; set; }
        public string? stagename { get; set; }
        public string? tabid { get; set; }
        public bool isstagechecked { get; set; }
        public bool isactivity { get; set; }
        /// <summary>
        /// Unlike the string time fields beside them, closedondate and StartDate are DateTime, so
        /// an unset value reads as DateTime.MinValue rather than null and must be checked for as
        /// such.
        /// </summary>
        public DateTime closedondate { get; set; }
        public string? closedattime { get; set; }
        public int complete { get; set; }
        public DateTime StartDate { get; set; }
        public string? StartTime { get; set; }
        public string? isparent { get; set; }
        public List<SubChildCategory> subchildren { get; set; }
    }

    public class SubChildCategory
    {
        public string? paramid { get; set; }
        public string? paramname { get; set; }
        public string? value1 { get; set; }

        public string? value2 { get; set; }

        /// <summary>
        /// tabid and stageid repeat the keys of the parent and child levels, so a SubChildCategory
        /// carries enough to be matched back to its tab and stage without a reference to either
        /// object.
        /// </summary>
        public string? tabid { get; set; }

        public string? stageid { get; set; }

        public string? typeid { get; set; }

        public string? typename { get; set; }

        public string? columnlength { get; set; }

        public string? columnwidth { get; set; }

        public bool isreadonly { get; set; }

        public string? paramuniqid { get; set; }

        /// <summary>
        /// dropdownmst and radiobtnnames are both null unless filled, so code rendering a parameter
        /// must check them before iterating.
        /// </summary>
        public List<dropdownmstmodel> dropdownmst { get; set; }


        public List<radiobuttonamesmodel> radiobtnnames { get; set; }
    }

    public class dropdownmstmodel
    {
        public string? id { get; set; }
        public string? name { get; set; }
    }
    public class radiobuttonamesmodel
    {
        public string? radioid { get; set; }
        public string? radioname { get; set; }

        public string? radiovalue { get; set; }
    }

}
