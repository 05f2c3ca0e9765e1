/*
 * Holds one regression calculation option's settings: case, option name, regression class, model,
 * correlation equation, units, solver and print settings. It also converts those settings between
 * the text shown to users and the numeric codes stored through RGDataAccess. ReadServerData builds
 * an instance from the server through a chain of getter calls and text translations, and
 * WriteBackData writes it back the other way. Both rely on the Translate* pairs, which find an
 * entry by index among enum names, server-supplied lists or hashtables. Static state built once
 * per process is shared by all instances: an XML correlation table, an XML unit list and the
 * objective-function name-to-code table. GetRegParams gives the parameter names for the current
 * class, read either from the correlation table or from the primary library's data bank info.
 */
namespace TDMAccess
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Xml;
	using System.Globalization;
	using System.Collections;
	using System.Text;

	public class CalcOption 
	{				
		public const string Description = "DescFields";
		public const string RG_CALC_NAME = "CalcName";
		public const string RG_CASE_NAME = "CaseName";
		/// <summary>
		/// Member names are matched as text against RegClass by TranslateTextToRegClass and
		/// TranslateRegClassToText, so the stored class code is the underlying value: PROPERTY 0,
		/// LACT 1, EOS 2, HMIX 3, ALPHA 4. Renaming a member changes which text is accepted.
		/// </summary>
		public enum e_RGTYPE {NOENTRY = -1,PROPERTY,LACT,EOS,HMIX,ALPHA};
		/// <summary>The objective function an imported regression starts with, by the data it fits.</summary>
		public enum e_OFTYPE {NOENTRY = -1,VLE = 1,VLEGamma,HMIX};
		/// <summary>
		/// Names are matched as text by TranslateTextToWilson and TranslateWilsonToText, and the
		/// values are used exactly as written here.
		/// </summary>
		public enum e_WilsonUnit {NODIME=0,K=1010,KCAL=024013,KJ=024011};
		/// <summary>
		/// TranslateTextToSolver and TranslateSolverToText match these names against SolverId text,
		/// so NONLN has code 0 and ODR_ImplicitModel code 2. Any unmatched text becomes
		/// NOENTRY_SOLVER (-1).
		/// </summary>
		public enum e_SOLVER{NOENTRY_SOLVER = -1,NONLN,ODR_OrdinaryLS,ODR_ImplicitModel,SOLVER_LAST};
		// This must be kept in sync with the version in Dsvars.hpp
		public enum e_nrtltype{NONRTLTYPE,NRTL3,NRTL5,NRTL6,NRTL8,NRTL10,NRTL14,LASTNRTLTYPE}
		/// <summary>
		/// Counting up from NOENTRY_DSVARS = -1, DSVARS_VP lands on 13. Each alias takes the value
		/// of the member just before it, so both names give the same code, and GetTDepPropEntries
		/// lists both under one display name. Inserting a member shifts every code after it.
		/// </summary>
		public enum e_DSVARS {
			NOENTRY_DSVARS = -1,
			DSVARS_P,
			 DSVARS_T,
			 DSVARS_X,
			 DSVARS_XX,
			 DSVARS_Y,
			 DSVARS_G,
			 DSVARS_GG,
			 DSVARS_HMIX,
			 DSVARS_HMIXX,
			 /*  
			  *  In this category, unless otherwise indicated, values are returned as a 
			  *  vector of NDEN x NCOMP dimensions or Z(NDEN,NCOMP).
			  *  Here, NDEN is the number of phase conditions in the calling routine.
			  */
			 DSVARS_VMIX,
			 DSVARS_VMIXX,
			 DSVARS_HENRY,
			 /*  
			  *  The following item is a delimiter and is not set to a value.
			  */
			 DSVARS__BEGPROPS,
			 /*  
			  *  The following items are flags for the TSAT and PSAT subroutines and
			  *  are correlation equations.  Properties are returned as a vector.
			  */
			 DSVARS_VP,
			/// <summary>
			/// An alias adds no new value, and the next member continues counting from the aliased
			/// value, so DSVARS_IGENTH is 14.
			/// </summary>
			DSVARS_PSAT = DSVARS_VP,
			 DSVARS_IGENTH,
			DSVARS_HIDEAL = DSVARS_IGENTH,
			 DSVARS_HLSAT,
			 DSVARS_HSSAT,
			 DSVARS_LATHEAT,
			DSVARS_HVAPORIZE = DSVARS_LATHEAT,
			 DSVARS_LIQDEN,
			DSVARS_RHOLSAT = DSVARS_LIQDEN,
			 DSVARS_SOLDEN,
			DSVARS_RHOSSAT = DSVARS_SOLDEN,
			 DSVARS_LIQVISC,
			DSVARS_VISCLSAT = DSVARS_LIQVISC,
			 DSVARS_VAPVISC,
			DSVARS_VISCVSAT = DSVARS_VAPVISC,
			 DSVARS_LIQCOND,
			DSVARS_CONDLSAT = DSVARS_LIQCOND,
			 DSVARS_VAPCOND,
			DSVARS_CONDVSAT = DSVARS_VAPCOND,
			 DSVARS_SURF,
			DSVARS_SURFACE = DSVARS_SURF,
			 /// <summary>
			 /// Ends the list at 25, one past DSVARS_SURF at 24.
			 /// </summary>
			 DSVARS_LAST
		}

		/// <summary>
		/// Correlation table built by the static constructor, one corr element per equation number
		/// keyed by its id attribute. Each gives the minimum and maximum coefficient count, an
		/// isLog flag and optional starting values. GetRegParams with out parameters and
		/// IsLogSupported parse it again on every call.
		/// </summary>
		private static string xmlFrag;
		/// <summary>
		/// Unit fragment built by the static constructor; GetTempUoms reads its temperature
		/// element.
		/// </summary>
		private static string xmlFragUom;
		/// <summary>
		/// Objective-function name to short code table, loaded once from RGDataAccess.
		/// GetObjFuncType, GetObjFuncName and GetObjFuncNames all cast its values to short, so they
		/// must be boxed shorts.
		/// </summary>
		private static Hashtable objFuncAttrs;
		/// <summary>
		/// Runs once, before the first use of CalcOption, so RGDataAccess must be reachable by
		/// then. An exception here surfaces as TypeInitializationException and leaves the type
		/// unusable for the rest of the process.
		/// </summary>
		static CalcOption()
		{
			StringBuilder sbXml = new StringBuilder();
			// An empty isLog element means the flag is unset and reads as false; only isLog
			// containing true enables log regression for that equation.
			sbXml.Append("<propcorr>");
			sbXml.Append("<corr id='1'>");
			sbXml.Append("<corrno>1</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='2'>");
			sbXml.Append("<corrno>2</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='3'>");
			sbXml.Append("<corrno>3</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog/>");
			// initinfo lists coefficients with a preset starting value. number names the
			// coefficient (here n-1 and n, used literally as hashtable keys), initvalue gives the
			// start, and fixed=true marks it fixed. GetRegParams reads number as the first child
			// and initvalue as the second, so that order must be kept.
			sbXml.Append("<initinfo>");
			sbXml.Append("<coeff>");
			sbXml.Append("<number fixed=\"true\">n-1</number>");
			sbXml.Append("<initvalue>Tc</initvalue>");
			sbXml.Append("</coeff>");
			sbXml.Append("<coeff>");
			sbXml.Append("<number fixed=\"true\">n</number>");
			// The text 1/3 is recognised by GetRegParams and replaced by the formatted value of
			// D3; any other initvalue is passed through as text.
			sbXml.Append("<initvalue>1/3</initvalue>");
			sbXml.Append("</coeff>");
			sbXml.Append("</initinfo>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='4'>");
			sbXml.Append("<corrno>4</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("<initinfo>");
			sbXml.Append("<coeff>");
			sbXml.Append("<number fixed=\"true\">n-1</number>");
			sbXml.Append("<initvalue>Tc</initvalue>");
			sbXml.Append("</coeff>");
			sbXml.Append("<coeff>");
			sbXml.Append("<number fixed=\"true\">n</number>");
			sbXml.Append("<initvalue>1/3</initvalue>");
			sbXml.Append("</coeff>");
			sbXml.Append("</initinfo>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='5'>");
			sbXml.Append("<corrno>5</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>3</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='6'>");
			sbXml.Append("<corrno>6</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");						
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			// Ids jump from 6 to 12 and skip other numbers later on. An equation with no corr
			// element yields zero coefficients and no log support.
			sbXml.Append("<corr id='12'>");
			sbXml.Append("<corrno>12</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='13'>");
			sbXml.Append("<corrno>13</corrno>");
			sbXml.Append("<mincoeff>5</mincoeff>");
			sbXml.Append("<maxcoeff>5</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='14'>");
			sbXml.Append("<corrno>14</corrno>");
			sbXml.Append("<mincoeff>5</mincoeff>");
			sbXml.Append("<maxcoeff>5</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='15'>");
			sbXml.Append("<corrno>15</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>5</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='16'>");
			sbXml.Append("<corrno>16</corrno>");
			sbXml.Append("<mincoeff>4</mincoeff>");
			sbXml.Append("<maxcoeff>5</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("<initinfo>");
			sbXml.Append("<coeff>");
			sbXml.Append("<number fixed=\"true\">3</number>");
			sbXml.Append("<initvalue>Tc</initvalue>");
			sbXml.Append("</coeff>");
			sbXml.Append("</initinfo>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='17'>");
			sbXml.Append("<corrno>17</corrno>");
			sbXml.Append("<mincoeff>6</mincoeff>");
			sbXml.Append("<maxcoeff>6</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='18'>");
			sbXml.Append("<corrno>18</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>5</maxcoeff>");		
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='19'>");
			sbXml.Append("<corrno>19</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>4</maxcoeff>");			
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='20'>");
			sbXml.Append("<corrno>20</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='21'>");
			sbXml.Append("<corrno>21</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>7</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='22'>");
			sbXml.Append("<corrno>22</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='23'>");
			sbXml.Append("<corrno>23</corrno>");
			sbXml.Append("<mincoeff>4</mincoeff>");
			sbXml.Append("<maxcoeff>9</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='24'>");
			sbXml.Append("<corrno>24</corrno>");
			sbXml.Append("<mincoeff>4</mincoeff>");
			sbXml.Append("<maxcoeff>8</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='25'>");
			sbXml.Append("<corrno>25</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>7</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='26'>");
			sbXml.Append("<corrno>26</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>4</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("<initinfo>");
			sbXml.Append("<coeff>");
			// This number has no fixed attribute, so GetRegParams records its start value but adds
			// no entry to the fix table.
			sbXml.Append("<number>1</number>");
			sbXml.Append("<initvalue>MW</initvalue>");
			sbXml.Append("</coeff>");
			sbXml.Append("</initinfo>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='27'>");
			sbXml.Append("<corrno>27</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>3</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='28'>");
			sbXml.Append("<corrno>28</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>7</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='29'>");
			sbXml.Append("<corrno>29</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>3</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='30'>");
			sbXml.Append("<corrno>30</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>3</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='31'>");
			sbXml.Append("<corrno>31</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>7</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='32'>");
			sbXml.Append("<corrno>32</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>5</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='33'>");
			sbXml.Append("<corrno>33</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>4</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='34'>");
			sbXml.Append("<corrno>34</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>4</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='35'>");
			sbXml.Append("<corrno>35</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>7</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='36'>");
			sbXml.Append("<corrno>36</corrno>");
			sbXml.Append("<mincoeff>5</mincoeff>");
			sbXml.Append("<maxcoeff>5</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='37'>");
			sbXml.Append("<corrno>37</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>3</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='38'>");
			sbXml.Append("<corrno>38</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>6</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='39'>");
			sbXml.Append("<corrno>39</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>7</maxcoeff>");		
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='40'>");
			sbXml.Append("<corrno>40</corrno>");
			sbXml.Append("<mincoeff>9</mincoeff>");
			sbXml.Append("<maxcoeff>9</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='41'>");
			sbXml.Append("<corrno>41</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("<initinfo>");
			sbXml.Append("<coeff>");
			sbXml.Append("<number fixed=\"true\">n</number>");
			sbXml.Append("<initvalue>Tc</initvalue>");
			sbXml.Append("</coeff>");
			sbXml.Append("</initinfo>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='42'>");
			sbXml.Append("<corrno>42</corrno>");
			sbXml.Append("<mincoeff>8</mincoeff>");
			sbXml.Append("<maxcoeff>8</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("<initinfo>");
			sbXml.Append("<coeff>");
			sbXml.Append("<number>8</number>");
			sbXml.Append("<initvalue>Tc</initvalue>");
			sbXml.Append("</coeff>");
			sbXml.Append("</initinfo>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='43'>");
			sbXml.Append("<corrno>43</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>2</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='44'>");
			sbXml.Append("<corrno>44</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='45'>");
			sbXml.Append("<corrno>45</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='46'>");
			sbXml.Append("<corrno>46</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>5</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='47'>");
			sbXml.Append("<corrno>47</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>4</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='48'>");
			sbXml.Append("<corrno>48</corrno>");
			sbXml.Append("<mincoeff>1</mincoeff>");
			sbXml.Append("<maxcoeff>4</maxcoeff>");
			sbXml.Append("<isLog>true</isLog>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='49'>");
			sbXml.Append("<corrno>49</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>6</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='53'>");
			sbXml.Append("<corrno>53</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>2</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='54'>");
			sbXml.Append("<corrno>54</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>3</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='61'>");
			sbXml.Append("<corrno>61</corrno>");
			sbXml.Append("<mincoeff>2</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("<corr id='63'>");
			sbXml.Append("<corrno>63</corrno>");
			sbXml.Append("<mincoeff>3</mincoeff>");
			sbXml.Append("<maxcoeff>10</maxcoeff>");
			sbXml.Append("<isLog/>");
			sbXml.Append("</corr>");
			sbXml.Append("</propcorr>");		
			xmlFrag = sbXml.ToString();

			// The builder is emptied and reused, so the unit fragment shares none of the
			// correlation text.
			sbXml.Remove(0, sbXml.Length);

			sbXml.Append("<proprules>");
			// Temperature units, returned by GetTempUoms in this order.
			sbXml.Append("<temperature>");
			sbXml.Append("<uom>K</uom>");
			sbXml.Append("<uom>R</uom>");
			sbXml.Append("<uom>C</uom>");
			sbXml.Append("<uom>F</uom>");
			sbXml.Append("</temperature>");	
			// Property names match the display names used as values in GetTDepPropEntries.
			sbXml.Append("<property name='Vapor Pressure'>");
			string[] vpUoms = {"dyne/cm2","N/m2","Pa",
								  "kPa","MPa","bar","mm Hg",
								  "kg/cm2", "atm", "psia", "in Hg", "mbar"};
			addUOMDataTag(sbXml, vpUoms);	 
			sbXml.Append("</property>");	
			sbXml.Append("<property name='Sat Liquid Density'>");
			string[] vlUoms = {"g/liter","kg/liter","lb/gal","lb/bbl", /*Mass uoms */ 
								"g/cm3","g/m3","kg/cm3","kg/m3","lb/in3","lb/ft3",  /*Mass SI uoms */
							   "g-mol/liter","kg-mol/liter","lb-mol/gal","lb-mol/bbl", /*Mole uoms */
							   "g-mol/cm3","g-mol/m3","kg-mol/cm3","kg-mol/m3",
							   "lb-mol/in3","lb-mol/ft3"}; /* Mole SI uoms */
			addUOMDataTag(sbXml, vlUoms);
			sbXml.Append("</property>");	
			sbXml.Append("<property name='Sat Solid Density'>");
			addUOMDataTag(sbXml, vlUoms);
			sbXml.Append("</property>");
			sbXml.Append("<property name='Ideal Gas Enthalpy'>");
			string[] igUoms = {"J/g","J/kg","kJ/g","kJ/kg","cal/g","cal/kg","kcal/g","kcal/kg","BTU/lb", /*Mass uoms */ 
								  "J/g-mol","J/kg-mol","kJ/g-mol","kJ/kg-mol","cal/g-mol",
								  "cal/kg-mol","kcal/g-mol","kcal/kg-mol","BTU/lb-mol"}; /* Mole uoms */
			addUOMDataTag(sbXml, igUoms);
			sbXml.Append("</property>");	
			sbXml.Append("<property name='Sat Liquid Enthalpy'>");
			addUOMDataTag(sbXml, igUoms);
			sbXml.Append("</property>");	
			sbXml.Append("<property name='Sat Solid Enthalpy'>");
			addUOMDataTag(sbXml, igUoms);
			sbXml.Append("</property>");	
			sbXml.Append("<property name='Latent Heat'>");
			addUOMDataTag(sbXml, igUoms);
			sbXml.Append("</property>");	
			sbXml.Append("<property name='Sat Liq Therm Cond'>");
			string[] cfUoms = {"W/m-K","kW/m-K","cal/sec-cm-C","cal/hr-m-C",
								  "kcal/hr-m-C","BTU/hr-ft-F"};
			addUOMDataTag(sbXml, cfUoms);
			sbXml.Append("</property>");	
			sbXml.Append("<property name='Sat Vap Therm Cond'>");
			addUOMDataTag(sbXml, cfUoms);
			sbXml.Append("</property>");
			sbXml.Append("<property name='Sat Liquid Viscosity'>");
			string[] lvUoms = {"CP","Pa-sec","lb-sec/ft2"};
			addUOMDataTag(sbXml, lvUoms);
			sbXml.Append("</property>");	
			sbXml.Append("<property name='Sat Vapor Viscosity'>");
			addUOMDataTag(sbXml, lvUoms);
			sbXml.Append("</property>");
			sbXml.Append("<property name='Surface Tension'>");
			string[] tensionUoms = {"dyne/cm","N/m"};
			addUOMDataTag(sbXml, tensionUoms);
			sbXml.Append("</property>");	
			sbXml.Append("</proprules>");
			xmlFragUom = sbXml.ToString();
			// setup cost function attrs hash
			RGDataAccess rgda = RGDataAccess.getInstance();
			objFuncAttrs=rgda.GetObjFcnInfoArr();
		}
		/// <summary>
		/// Wraps each code in its own uom element, in array order and without escaping, so codes
		/// must not contain XML markup characters.
		/// </summary>
		private static void addUOMDataTag(StringBuilder sb, String[] uomCodes)
		{
			foreach (string strUom in uomCodes) 
			{	
				sb.Append("<uom>");
				sb.Append(strUom);
				sb.Append("</uom>");
			}
		}	

		// members used to store data
		private string m_caseName;
		private string m_calcOptName;
		private string m_regClass;
		private string m_modelType;
		private int m_equation;
		private string m_propUnit;
		private string m_tempUnit;
		private string m_objFunction;
		private decimal m_maxIters;
		/// <summary>
		/// Starts at 0.01 so a fresh instance passes the non-zero tolerance check in validateData.
		/// MaxIters has no such start and stays zero until setDefaults or a server read.
		/// </summary>
		private double m_tolerance=0.01;
		private long m_accuracy; 
		private string m_vapFug;
		private string m_poyntingF;
		private e_logBasis m_logBasis;
		private string m_desc;
		private e_nrtltype m_nrtlType;
		private bool m_useKval;
		private bool m_aggrResid;
		/// <summary>
		/// Method slate code held as text; ReadServerData fills it from a number and WriteBackData
		/// parses it back to an integer.
		/// </summary>
		private string m_methodSlate;
		private string solverId;
		private bool centralDiff;
		private bool checkDeriv;
		private int prn1;
		private int prn2;
		private int prn3;
		private int fortIO;

		// flag to keep track if in editing mode;
		public bool isModifed = false;
		public bool isLoading = false;

		/// <summary>
		/// Start value put in place of the 1/3 entries in the correlation table.
		/// </summary>
		private double D3 = 1d/3d;

		private System.IFormatProvider culture = new System.Globalization.CultureInfo("en-GB"); 
		// constructor
		public CalcOption()
		{
			
		}	
		public string CaseName 
		{
			get {return m_caseName;}
			set 
			{
				m_caseName = value;
			}			
		}	
		public string CalcOptName
		{
			get {return m_calcOptName;}
			set 
			{
				m_calcOptName = value;
			}			
		}

		public string RegClass
		{
			get {return m_regClass;}
			set 
			{
				m_regClass = value;
			}
		}

		public string ModelType
		{
			get {return m_modelType;}
			set 
			{
				m_modelType = value;
			}		
		}

		public int Equation
		{
			get {return m_equation;}
			set 
			{
				m_equation = value;
			}
		}
			
		public string PropUnit
		{
			get {return m_propUnit;}
			set 
			{
				m_propUnit = value;
			}		
		}

		public string TempUnit
		{
			get {return m_tempUnit;}
			set 
			{
				m_tempUnit = value;
			}
		}

		// The cost function name
		public string ObjFunction
		{
			get {return m_objFunction;}
			set 
			{
				m_objFunction = value;
			}		
		}

		// The maximum number of iterations.
		public decimal MaxIters
		{
			get {return m_maxIters;}
			set 
			{
				m_maxIters = value;
			}	
		}

		public double Tolerance
		{
			get {return m_tolerance;}
			set 
			{
				m_tolerance = value;
			}	
		}

		public long Accuracy
		{
			get {return m_accuracy;}
			set 
			{
				m_accuracy = value;
			}	
		}	

		public string VapFug
		{
			get {return m_vapFug;}
			set 
			{
				m_vapFug = value;
			}
		}

		public string PoyntingF
		{
			get {return m_poyntingF;}
			set 
			{
				m_poyntingF = value;
			}
		}

		/// <summary>
		/// The getter hides any stored value whose number is zero or below and returns LN instead,
		/// so an unset basis reads as LN here. validateData, TranslateLogToText and WriteBackData
		/// use the field itself and see the raw value.
		/// </summary>
		public e_logBasis LogBasis
		{
			get 
				{
					if ((int)m_logBasis > 0) return m_logBasis;
					else return e_logBasis.LN;
			}
			set 
			{
				m_logBasis = value;
			}
		}

		public string Desc
		{
			get {return m_desc;}
			set 
			{
				m_desc = value;
			}
		}

		public e_nrtltype NrtlType
		{
			get {return m_nrtlType;}
			set 
			{
				m_nrtlType = value;
			}
		}
		public bool UseKval
		{
			get {return m_useKval;}
			set 
			{
				m_useKval = value;
			}
		}
		public bool AggrResid
		{
			get {return m_aggrResid;}
			set 
			{
				m_aggrResid = value;
			}
		}
		public string MethodSlate
		{
			get { return m_methodSlate;}
			set { m_methodSlate = value;}
		}

		public string SolverId
		{
			get { return this.solverId; }
			set { this.solverId = value; }
		}

		public bool CheckDeriv
		{
			get { return this.checkDeriv;}
			set { this.checkDeriv = value;}
		}

		public bool CentralDiff
		{
			get{ return this.centralDiff;}
			set {this.centralDiff = value;}
		}

		/// <summary>
		/// Exposed as long but stored as int; the setter's cast narrows, so only values within the
		/// int range round-trip.
		/// </summary>
		public long Prn1
		{
			get {return this.prn1;}
			set {this.prn1 = (int)value;}
		}
		public long Prn2
		{
			get {return this.prn2;}
			set {this.prn2 = (int)value;}
		}
		public long Prn3
		{
			get {return this.prn3;}
			set {this.prn3 = (int)value;}
		}
		public long FortIO
		{
			get {return this.fortIO;}
			set {this.fortIO = (int)value;}
		}


		// to string method, mainly used for debugging
		public override string ToString()
		{
			// Covers only a subset of fields, one name=value pair per line; solver, print, NRTL,
			// method slate and flag settings are not included.
			StringBuilder sb = new StringBuilder();			
			sb.Append("CalcOption:");
			sb.Append("m_poyntingF=");
			sb.Append(m_poyntingF);
			sb.Append("\n");
			sb.Append("m_calcOptName=");
			sb.Append(m_calcOptName);
			sb.Append("\n");
			sb.Append("m_tempUnit=");
			sb.Append(m_tempUnit);
			sb.Append("\n");
			sb.Append("m_regClass=");
			sb.Append(m_regClass);
			sb.Append("\n");
			sb.Append("m_objFunction=");
			sb.Append(m_objFunction);
			sb.Append("\n");
			sb.Append("m_modelType=");
			sb.Append(m_modelType);
			sb.Append("\n");
			sb.Append("m_equation=");
			sb.Append(m_equation);
			sb.Append("\n");
			sb.Append("m_vapFug=");
			sb.Append(m_vapFug);
			sb.Append("\n");
			sb.Append("m_tolerance=");
			sb.Append(m_tolerance);
			sb.Append("\n");
			sb.Append("m_logBasis=");
			sb.Append(m_logBasis);
			sb.Append("\n");
			sb.Append("m_caseName=");
			sb.Append(m_caseName);
			sb.Append("\n");
			sb.Append("m_propUnit=");
			sb.Append(m_propUnit);
			sb.Append("\n");
			sb.Append("m_desc=");
			sb.Append(m_desc);
			sb.Append("\n");
			sb.Append("m_maxIters=");
			sb.Append(m_maxIters);
			sb.Append("\n");
			return sb.ToString();
		}

		/// <summary>
		/// Two options are equal when case name, option name, equation, model type and regression
		/// class all match, so units, solver and other settings are ignored. The string fields of
		/// this instance are called directly and must be non-null.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is CalcOption)
			{
				CalcOption co = (CalcOption)obj;
				if(m_caseName.Equals(co.CaseName) && m_calcOptName.Equals(co.CalcOptName)
					&& m_equation.Equals(co.Equation) && m_modelType.Equals(co.ModelType) 
					&& m_regClass.Equals(co.RegClass))
				{
					if(m_regClass.Equals("LACT"))
					{
						return true;
					}
					else
						return true;
				}
				else
					return false;								
			}
			else
				return false;
		}

		/// <summary>
		/// The hash uses the same fields as Equals, so two equal options share a hash code.
		/// </summary>
		public override int GetHashCode()
		{
			// Starts from the equation and XORs in the hash of each non-null string; with every
			// string null and equation 3 the hash is 3.
			int hash = m_equation;
			if (m_caseName != null) hash ^= m_caseName.GetHashCode();
			if (m_calcOptName != null) hash ^= m_calcOptName.GetHashCode();
			if (m_modelType != null) hash ^= m_modelType.GetHashCode();
			if (m_regClass != null) hash ^= m_regClass.GetHashCode();
			return hash;
		}

		/// <summary>
		/// Returns false when a common field is empty, MaxIters is zero or Tolerance is zero, then
		/// applies the rules for each class. Classes with no rule of their own, such as EOS, pass
		/// once the common fields are set.
		/// </summary>
		public bool validateData()
		{
			//This Function does a simple validation.
			if(m_caseName == null || 
				m_caseName.Equals("") || 
				m_calcOptName == null ||
				m_calcOptName.Equals("") ||
				m_regClass == null ||
				m_regClass.Equals("") ||
				m_modelType == null ||
				m_modelType.Equals("") ||
				m_objFunction == null ||
				m_objFunction.Equals("") ||                
				m_maxIters == decimal.Zero ||
				m_tolerance == 0)
			{
				return false; 
			}
			else
			{
				// PROPERTY and ALPHA also need both units, a non-zero equation and a log basis
				// other than NONE. The field is checked here, so LogBasis's LN fallback does not
				// apply.
				if(m_regClass.Equals("PROPERTY") || m_regClass.Equals("ALPHA"))
				{
					if(m_propUnit == null || m_propUnit.Equals("")
						|| m_tempUnit == null || m_tempUnit.Equals("")
						|| m_equation == 0 || m_logBasis == e_logBasis.NONE)
					{					
						return false;
					}
				}
				// LACT options also need both the vapour fugacity and Poynting settings.
				if (m_regClass.Equals("LACT"))
				{
					if(m_vapFug==null || m_vapFug.Equals("") || 
						m_poyntingF == null || m_poyntingF.Equals(""))
						return false;
				}
				// VMIX and HMIX need a property unit but no temperature unit or equation.
				if ((m_regClass.Equals("VMIX")) || (m_regClass.Equals("HMIX")))
				{
					if(m_propUnit == null || m_propUnit.Equals(""))
						return false;
				}
				
				return true;
			}
		}

		/// <summary>
		/// Overwrites only iterations, tolerance and accuracy; every other field keeps its value.
		/// </summary>
		public void setDefaults()
		{
			m_maxIters = 50;
			m_tolerance = 0.01;
			m_accuracy = 6; // default floating point number displayed
		}

		/// <summary>
		/// Returns 0 unless the class is EOS or LACT. The data bank name follows the same rule as
		/// GetRegParams: SRK and PR gain an O suffix, TBC maps to NRTL, and anything else is used
		/// as is.
		/// </summary>
		public short GetBankFormat()
		{
			// assuming this is going to be called after translatation has been performed
			short nFormat = 0;		
			string dataBankName = null;
			if (m_regClass.Equals("EOS") || m_regClass.Equals("LACT"))
			{
				if (m_modelType.Equals("SRK")||m_modelType.Equals("PR"))
					dataBankName = m_modelType + "O";
				else if(m_modelType.Equals("TBC"))
					dataBankName = "NRTL";
				else 
					dataBankName = m_modelType;
			
				// For an NRTL bank, NRTL3 to NRTL8 give 1, NRTL10 and NRTL14 give 2, and
				// NONRTLTYPE keeps 0; TBC with NRTL10 therefore returns 2. A bank name starting
				// with WILSON is then given format 1 whatever the NRTL type.
				if (dataBankName.StartsWith("NRTL"))
				{
					switch(m_nrtlType)
					{
						case e_nrtltype.NRTL3:
						case e_nrtltype.NRTL5:
						case e_nrtltype.NRTL6:
						case e_nrtltype.NRTL8:
							nFormat = 1;
							break;
						case e_nrtltype.NRTL10:
						case e_nrtltype.NRTL14:
							nFormat = 2;
							break;
					}				
				}
				// Wilson as backward compat
				if (dataBankName.StartsWith("WILSON"))
					nFormat = 1;
			}
			return nFormat;
		}

		/// <summary>    
		/// Based on the current regression class and model type this method figures out the
		/// names of the regression parameters.
		/// </summary>
		/// <returns>ArrayList of param names</returns>
		public ArrayList GetRegParams()
		{  
			// Returns an empty list when class or model is unset, when neither bank branch applies
			// (for example PROPERTY or ALPHA), or when the library has no bank info.
			ArrayList attrList = new ArrayList();
			if (m_regClass == null || m_modelType == null)
			{
				return attrList;
			}

			// The first library flagged Primary supplies the path; if none is flagged the path
			// stays null and is passed on as is.
			LibraryNode[] nodes = LibraryInfo.GetInstance().GetAllLibraries();

			string primaryLibPath = null;
			for(int i=0; i<nodes.Length; i++)
			{
				if(nodes[i].Primary==true)
				{
					primaryLibPath = nodes[i].Path;
					break;
				}
			}

			LMDataAccess lmda = LMDataAccess.instance( primaryLibPath, 0);
			DataBankInfo dbInfo = null;
			string[] attrNames = null;
			string dataBankName = null;
			// The format goes to getDataBankInfo together with the bank name; the HMIX bank is
			// fetched with it too, and it is 0 for HMIX.
			short bankFormat = GetBankFormat();

			if (m_regClass.Equals("EOS") || m_regClass.Equals("LACT"))
			{
				if (m_modelType.Equals("SRK")||m_modelType.Equals("PR"))
					dataBankName = m_modelType + "O";
				else if(m_modelType.Equals("TBC"))
					dataBankName = "NRTL";
				else 
					dataBankName = m_modelType;
				dbInfo = lmda.getDataBankInfo(dataBankName, bankFormat);
			}
			if (m_regClass.Equals("HMIX"))
			{
				dbInfo = lmda.getDataBankInfo("HMIX", bankFormat);
			}
			if(dbInfo == null)
			{
				lmda.releaseLib();
				return attrList;
			}
			else
			{
				attrNames = dbInfo.ATTRNAMES;
			}
			short[] attrLength = dbInfo.DATALENGTH;
			ArrayList dataDimension = new ArrayList();
			ArrayList verboseAttrList = new ArrayList();
			// Range and reference attributes are skipped. attrList and dataDimension are filled in
			// step, so index j in one matches index j in the other.
			for (int i = 0; i < attrNames.Length; i++)
			{
				if (attrNames[i].Equals("tMin") || attrNames[i].Equals("tMax") ||
					attrNames[i].Equals("pMin") || attrNames[i].Equals("pMax") ||
					attrNames[i].Equals("refCode"))
				{
					continue;
				}
				attrList.Add(attrNames[i]);
				dataDimension.Add(attrLength[i]);
			}
			// An attribute whose data length exceeds one is expanded into one entry per element.
			// Each name is found by looking up the attribute name plus a 1-based suffix in
			// PureCompInfo for the current model, so a length of 3 gives suffixes 1, 2 and 3. A
			// length of one or less keeps the bare name.
			for (int j = 0; j < attrList.Count; j++)
			{
				short num = (short)dataDimension[j];
				if (num > 1)
				{
					for(int k = 0; k < num; k++)
					{
						PureCompInfo pureCompInfo = PureCompInfo.getInstance();
						
						string unit;
						string param;
						pureCompInfo.getPropInfo(this.ModelType, attrList[j].ToString()+(k+1).ToString(), out unit, out param);
						verboseAttrList.Add(param);
					}
				}
				else
					verboseAttrList.Add(attrList[j].ToString());
			}
			// The library is released here and on the early return when no bank info is found.
			lmda.releaseLib();
			return verboseAttrList;
		}

		/// <summary>    
		/// Based on the current regression class and model type this method figures out the
		/// names of the regression parameters.
		/// </summary>
		/// <returns>ArrayList of param names</returns>
		public ArrayList GetRegParams(out int min, out int max, out bool log, 
									  out Hashtable init, out Hashtable fix)
		{  
			// For classes other than PROPERTY, min and max stay -1 and both tables stay empty;
			// ALPHA only fills the list.
			ArrayList attrList = new ArrayList();
			min = -1;
			max = -1;
			log = false;
			init = new Hashtable();
			fix = new Hashtable();
			if (m_regClass == null)
			{
				return attrList;
			}

			if (m_regClass.Equals("PROPERTY"))
			{
				int crNo=0;
				int minCoeff=0, maxCoeff=0;
				bool isLog=false;
				XmlDocument propDoc = new XmlDocument();
				// Only the first corr whose id equals m_equation is read, and the loop stops after
				// it.
				propDoc.LoadXml(xmlFrag);
				XmlNodeList xnList = propDoc.GetElementsByTagName("corr");
				foreach (XmlNode xn in xnList)
				{
					// Each corr element must carry a numeric id, since Int32.Parse throws
					// otherwise.
					XmlAttribute xa = xn.Attributes["id"];
					if(m_equation.Equals(Int32.Parse(xa.Value)))
					{
						foreach (XmlNode childXn in xn.ChildNodes)
						{
							if (childXn.Name.Equals("corrno"))
								crNo = Int32.Parse(childXn.InnerText);
							else if (childXn.Name.Equals("mincoeff"))
								minCoeff = Int32.Parse(childXn.InnerText);
							else if (childXn.Name.Equals("maxcoeff"))
								maxCoeff = Int32.Parse(childXn.InnerText);
							else if (childXn.Name.Equals("isLog"))
							{
								// An empty element keeps isLog false; Boolean.Parse throws on any
								// text other than true or false.
								if (!childXn.InnerText.Equals(""))
									isLog = Boolean.Parse(childXn.InnerText);
							}
							else if (childXn.Name.Equals("initinfo"))
							{
								foreach (XmlNode childXn1 in childXn)
								{
									// Keys are the literal number text (n-1, n or a digit). For
									// equation 3, init becomes n-1 → Tc and n → the formatted 1/3,
									// and fix marks both true.
									if (childXn1.ChildNodes[1].InnerText.Equals("1/3"))  
										init.Add(childXn1.ChildNodes[0].InnerText, TdmUtils.formatData(D3.ToString()));
									else
										init.Add(childXn1.ChildNodes[0].InnerText, childXn1.ChildNodes[1].InnerText);
									XmlAttribute xa1 = childXn1.ChildNodes[0].Attributes["fixed"];
									if (xa1 != null)
										fix.Add(childXn1.ChildNodes[0].InnerText, 
												Boolean.Parse(xa1.Value));
								}
							}							
						}
						break;
					}
				}
				// The list always has maxCoeff entries, C1 up to Cmax; equation 5 gives C1..C3
				// with min 3 and max 3. An equation missing from the table leaves min and max at 0
				// and the list empty.
				for (int i=0;i<maxCoeff;i++)
				{
					attrList.Add("C"+(i+1).ToString());
				}
				min = minCoeff;
				max = maxCoeff;
				log = isLog;
			}
			else if (m_regClass.Equals("ALPHA"))
			{
				// Every alpha form has C1. Forms 2, 6, 8 and 9 add C2 and C3, forms 3, 4, 5, 10
				// and 11 add C2, and any other number keeps just C1.
				attrList.Add("C1");
				switch(this.Equation)
				{
					case 2:
					case 6:
					case 8:
					case 9:
						attrList.Add("C2");
						attrList.Add("C3");
						break;
					case 3:
					case 4:
					case 5:
					case 10:
					case 11:
						attrList.Add("C2");
						break;
				}
			}
			
			return attrList;
		}

		/// <summary>
		/// Determines if unit can support log regression
		/// </summary>
		/// <returns></returns>
		public bool IsLogSupported()
		{
			// Does the same lookup as GetRegParams but stops at isLog: equation 12 gives true and
			// equation 1 false. Non-PROPERTY classes and unknown equations give false.
			bool isLog = false;
			if(m_regClass != null && m_regClass.Equals("PROPERTY"))
			{
				XmlDocument propDoc = new XmlDocument();
				propDoc.LoadXml(xmlFrag);
				XmlNodeList xnList = propDoc.GetElementsByTagName("corr");
				foreach (XmlNode xn in xnList)
				{
					XmlAttribute xa = xn.Attributes["id"];
					if(m_equation.Equals(Int32.Parse(xa.Value)))
					{
						foreach (XmlNode childXn in xn.ChildNodes)
						{
							if (childXn.Name.Equals("isLog"))
							{
								if (!childXn.InnerText.Equals(""))
									isLog = Boolean.Parse(childXn.InnerText);
								break;
							}
						}
						break;
					}
				}
			}
			return isLog;
		}

		/// <summary>
		///  Returns the unit of measurement supported by the property
		/// </summary>
		/// <returns></returns>
		public string[] GetPropUoms()
		{
			// Returns null for classes other than PROPERTY. The model type is translated back to
			// its property code and RGDataAccess supplies the valid units for it; an unknown model
			// type passes -1.
			string[] dimCollStr = null;			 
			ArrayList uomCodes = new ArrayList();			
			if(m_regClass != null && m_regClass.Equals("PROPERTY"))
			{
				RGDataAccess rgda = RGDataAccess.getInstance();
				short tDepProp;
				tDepProp = this.TranslateTextToTDepProp();
				
				uomCodes = rgda.GetValidPropCorUom(tDepProp);

				dimCollStr = (string[]) uomCodes.ToArray(typeof(System.String));	
			}
			return dimCollStr;
		}

		/// <summary>
		/// Return units of measurement supported for temperature
		/// Temperature uoms are hard-coded as of now,
		/// therefore no need to access the server
		/// </summary>
		/// <returns></returns>
		public string[] GetTempUoms()
		{
			// Reads the fixed temperature list from the unit fragment without a server call: K, R,
			// C, F for PROPERTY options, null otherwise.
			string[] dimCollStr = null;
			ArrayList uomCodes = new ArrayList();			
			if(m_regClass != null && m_regClass.Equals("PROPERTY"))
			{
				XmlDocument propDoc = new XmlDocument();
				propDoc.LoadXml(xmlFragUom);
				XmlNodeList xnList = propDoc.GetElementsByTagName("temperature");
				XmlNode xn = xnList[0];
					
				foreach (XmlNode childXn in xn.ChildNodes) uomCodes.Add(childXn.InnerText);

				dimCollStr = (string[]) uomCodes.ToArray(typeof(System.String));
			}
			return dimCollStr;
		}

		public string GetCEOSParams()
		{
			// Returns the full equation-of-state name for an ALPHA option's model code. Other
			// classes, a null model or an unlisted code give an empty string.
			string pName = "";	
			if(m_regClass != null && m_regClass.Equals("ALPHA"))
			{
				if(m_modelType != null)
				{
					if (m_modelType.Equals("vdW"))
					{
						pName = "Van der Waals";
					}
					else if (m_modelType.Equals("RK"))
					{
						pName = "Redlich-Kwong";
					}
					else if (m_modelType.Equals("SRK"))
					{
						pName = "Soave-Redlich-Kwong";
					}
					else if (m_modelType.Equals("PR"))
					{
						pName = "Peng-Robinson";
					}
					else if (m_modelType.Equals("TST"))
					{
						pName = "Twu-Sim-Tassone";
					}
				}
			}	
			return pName;
		}

		public short TranslateTextToSystem()
		{
			// Returns -1 when class or model is null, when the class has no system list (such as
			// PROPERTY), or when the model text is not in the list.
			short system = -1;
			if (m_regClass == null || m_modelType == null)
			{
				return system;
			}

			RGDataAccess rgda = RGDataAccess.getInstance();
			ArrayList resRet=null;			
			short[] sysList = null; 
			string[] sysListStr = null;
			int index = -1;
			if (m_regClass.Equals("EOS") || m_regClass.Equals("LACT"))
			{
				// EOS and LACT labels come as a hashtable, and Keys and Values of an unchanged
				// Hashtable enumerate in matching order, so position i in both arrays is the same
				// entry. The three-element list built here matches what
				// GetThermoSystemCategoryList returns: a tag, the codes and the labels.
				Hashtable labelAndVal = (Hashtable)rgda.GetEosLactList(m_regClass)[1];
				sysListStr = (string[])(new System.Collections.ArrayList(labelAndVal.Keys)).ToArray(typeof(string));
				sysList = (short[])(new System.Collections.ArrayList(labelAndVal.Values)).ToArray(typeof(short)); 
				resRet = new ArrayList();
				resRet.Add("sysList");
				resRet.Add(sysList);
				resRet.Add(sysListStr);
			}
			// ALPHA reads its systems from the CEOS category; HMIX and VMIX share the HMixMethods
			// list.
			if (m_regClass.Equals("ALPHA")) 
				resRet = rgda.GetThermoSystemCategoryList("ThermoSystems", "CEOS");
			else if (m_regClass.Equals("HMIX") || m_regClass.Equals("VMIX"))
				resRet = rgda.GetThermoSystemCategoryList("HMixMethods", null);
			// Only a three-element result is used; the label equal to m_modelType gives its code
			// at the same index.
			if (resRet != null && resRet.Count == 3)
			{
				sysList = (short[])resRet[1];
				sysListStr = (string[])resRet[2];
				for(int i=0; i<sysListStr.Length; i++)
				{
					if (m_modelType.Equals(sysListStr[i]))
					{
						index = i;
						break;
					}
				}
				if (index != -1 )
					system = sysList[index];
				else
					system = -1;
			}
			return system;
		}

		/// <summary>
		/// Reverse of TranslateTextToSystem: finds the code in the same list and sets the model
		/// type to its label. An unknown code or class leaves the model type as it was.
		/// </summary>
		public void TranslateSystemToText(short sys)
		{
			string pName = "";	
			if(m_regClass == null)
			{
				return;
			}
			RGDataAccess rgda = RGDataAccess.getInstance();
			ArrayList resRet=null;			
			short[] sysList = null; 
			string[] sysListStr = null;
			int index = -1;
			if (m_regClass.Equals("EOS") || m_regClass.Equals("LACT"))
			{
				Hashtable labelAndVal = (Hashtable)rgda.GetEosLactList(m_regClass)[1];
				sysListStr = (string[])(new System.Collections.ArrayList(labelAndVal.Keys)).ToArray(typeof(string));
				sysList = (short[])(new System.Collections.ArrayList(labelAndVal.Values)).ToArray(typeof(short)); 
				resRet = new ArrayList();
				resRet.Add("sysList");
				resRet.Add(sysList);
				resRet.Add(sysListStr);
			}
			if (m_regClass.Equals("ALPHA")) 
				resRet = rgda.GetThermoSystemCategoryList("ThermoSystems", "CEOS");
			else if (m_regClass.Equals("HMIX") || m_regClass.Equals("VMIX"))
				resRet = rgda.GetThermoSystemCategoryList("HMixMethods", null);
			if (resRet != null && resRet.Count == 3)
			{
				sysList = (short[])resRet[1];
				sysListStr = (string[])resRet[2];
				for(int i=0; i<sysList.Length; i++)
				{
					if (sys.Equals(sysList[i]))
					{
						index = i;
						break;
					}
				}
				if(index > -1)
				{
					pName = sysListStr[index];
					m_modelType = pName;
				}
			}
	
		}

		public short TranslateTextToRegClass()
		{		
			// Matches the class text against e_RGTYPE names. GetNames and GetValues list members
			// in the same order, so the matching index gives the value. EOS gives 2; text with no
			// member, such as VMIX, gives -1.
			short regClass = -1;
			if(m_regClass == null)
			{
				return regClass;
			}

			int index = -1;
			string[] nameList = Enum.GetNames(typeof(e_RGTYPE));
			Array valList = Enum.GetValues(typeof(e_RGTYPE));			
			
			for(int i=0; i<nameList.Length; i++)
			{
				if(m_regClass.Equals(nameList[i]))
				{
					index = i;
					break;
				}
			}
			if(index != -1)
				regClass = (short)(e_RGTYPE)valList.GetValue(index);
			return regClass;
		}

		public void TranslateRegClassToText(short regClass)
		{
			// Code -1 maps to NOENTRY; a code with no member leaves RegClass unchanged.
			int index = -1;
			string[] nameList = Enum.GetNames(typeof(e_RGTYPE));
			Array valList = Enum.GetValues(typeof(e_RGTYPE));
			for(int i=0; i<valList.Length; i++)
			{
				if(regClass.Equals((short)(e_RGTYPE)valList.GetValue(i)))
				{
					index = i;
					break;
				}
			}
			if(index > -1)
				m_regClass = nameList[index];			
		}

		public string TranslateEqnToText()
		{
			// Only ALPHA options have text. The equation is found in the AlphaForms list, and
			// RGUtil builds its display name from that index and label. Other classes and unknown
			// equations give an empty string.
			string eqnDesc = "";
			if(m_regClass == null)
			{
				return eqnDesc;
			}

			RGDataAccess rgda = RGDataAccess.getInstance();
			ArrayList resRet=null;			
			short[] eqnList = null; 
			string[] eqnListStr = null;
			int index = -1;
			
			if (m_regClass.Equals("ALPHA")) 
				resRet = rgda.GetThermoSystemCategoryList("AlphaForms", null);

			if (resRet != null && resRet.Count == 3)
			{
				eqnList = (short[])resRet[1];
				eqnListStr = (string[])resRet[2];
				for(int i=0; i<eqnList.Length; i++)
				{
					if (m_equation.Equals((int)eqnList[i]))
					{
						index = i;
						break;
					}
				}			
				if (index > -1)
				{
					eqnDesc = RGUtil.getInstance().GetDisplayNameForAlphaForm(index, eqnListStr[index]);					
				}
			}
			return eqnDesc;
		}

		public void TranslateTextToEqn(String eqnDesc)
		{
			// Builds each display name the same way as TranslateEqnToText and stores the code of
			// the first match, so the two are inverse only while RGUtil produces distinct names.
			if(m_regClass == null || eqnDesc == null)
			{				
				return;
			}
			RGDataAccess rgda = RGDataAccess.getInstance();
			ArrayList resRet=null;			
			short[] eqnList = null; 
			string[] eqnListStr = null;
			int index = -1;
			
			if (m_regClass.Equals("ALPHA")) 
				resRet = rgda.GetThermoSystemCategoryList("AlphaForms", null);
	
			if (resRet != null && resRet.Count == 3)
			{
				eqnList = (short[])resRet[1];
				eqnListStr = (string[])resRet[2];
				for(int i=0; i<eqnListStr.Length; i++)
				{					
					string tmp = RGUtil.getInstance().GetDisplayNameForAlphaForm(i, eqnListStr[i]);					
					if (eqnDesc.Equals(tmp))
					{
						index = i;
						break;
					}
				}
				if(index > -1)
				{
					m_equation = eqnList[index];					
				}
			}
		}

		public void TranslateTDepPropToText(short property)
		{
			// For aliased values such as DSVARS_VP and DSVARS_PSAT, Enum.Format may return either
			// name, but both are keys with the same display name, so the result is the same. A
			// defined code with no entry, such as DSVARS_P, sets the model type to an empty
			// string; an undefined code leaves it unchanged.
			string pName = "";
			if(m_regClass != null)
			{
				if (m_regClass.Equals("PROPERTY"))
				{
					if (Enum.IsDefined(typeof(e_DSVARS), (int)property)) 
					{						
						pName = Enum.Format(typeof(e_DSVARS), (e_DSVARS)property, "g");
						Hashtable tDepPropEntries = GetTDepPropEntries();
						m_modelType = tDepPropEntries[pName] != null ? tDepPropEntries[pName].ToString() : "";
					}	
				}
			}
		}

		public short TranslateTextToTDepProp()
		{
			// Finds a key whose display name equals the model type, then that key's enum value.
			// For Vapor Pressure either DSVARS_VP or DSVARS_PSAT may be found first, and both give
			// 13. Unknown text leaves the key empty and returns -1, as do null fields and classes
			// other than PROPERTY.
			short property = -1;
			if(m_regClass == null || m_modelType == null)
			{
				return property;
			}

			int index = -1;			
			string resultAsString = "";
			if (m_regClass.Equals("PROPERTY"))
			{
				Hashtable tDepPropEntries = GetTDepPropEntries();
				foreach (object key in tDepPropEntries.Keys)
				{
					string value = tDepPropEntries[key].ToString();					
					if (m_modelType.Equals(value))
					{
						resultAsString = key.ToString();
						break;	
					}
				}
				string[] nameList = Enum.GetNames(typeof(e_DSVARS));
				Array valList = Enum.GetValues(typeof(e_DSVARS));
				// GetNames and GetValues list aliases as separate entries in matching order, so
				// the index of a name gives its value.
				index = Array.IndexOf(nameList, resultAsString); 
				if(index != -1)
					property = (short)(e_DSVARS)valList.GetValue(index);
			}
			return property;
		}

		public string TranslateLogToText()
		{
			// Returns the enum name of the raw log basis field for PROPERTY options and an empty
			// string otherwise.
			string pName = "";
			if(m_regClass == null)
			{
				return pName;
			}
			string[] nameList = Enum.GetNames(typeof(e_logBasis));
			Array valList = Enum.GetValues(typeof(e_logBasis));
			int index = -1;
			if (m_regClass.Equals("PROPERTY"))
			{
				for(int i=0; i<valList.Length; i++)
				{
					if(m_logBasis.Equals((e_logBasis)valList.GetValue(i)))
					{
						index = i;	
						break;
					}
				}
				if (index > -1)
				{
					pName = nameList[index];
				}	
			}
			return pName;
		}

		public void TranslateTextToLog(string log)
		{
			// Sets the basis only for PROPERTY options, and only when the text is an exact,
			// case-sensitive member name.
			if(m_regClass == null || log == null)
			{
				return;
			}
			string[] nameList = Enum.GetNames(typeof(e_logBasis));
			Array valList = Enum.GetValues(typeof(e_logBasis));
			int index = -1;
			if (m_regClass.Equals("PROPERTY"))
			{
				for(int i=0; i<nameList.Length; i++)
				{
					if(log.Equals(nameList[i]))
					{
						index = i;	
						break;
					}
				}
				if (index > -1)
				{
					m_logBasis = (e_logBasis)valList.GetValue(index);
				}	
			}
		}

		public void TranslateTextToNrtl(string nrtlType)
		{
			// Applies only to LACT with model NRTL or EOS with model TBC, the same pairs that
			// WriteBackData and ReadServerData use for NRTL data. NRTL8 sets the type to value 4.
			// ModelType is read directly, so it must be set for these classes.
			if(m_regClass == null || nrtlType == null)
			{
				return;
			}
			string[] nameList = Enum.GetNames(typeof(e_nrtltype));
			Array valList = Enum.GetValues(typeof(e_nrtltype));
			int index = -1;
			if ((m_regClass.Equals("LACT") && m_modelType.Equals("NRTL")) || 
				(m_regClass.Equals("EOS") && m_modelType.Equals("TBC")))
			{
				for(int i=0; i<nameList.Length; i++)
				{
					if(nrtlType.Equals(nameList[i]))
					{
						index = i;	
						break;
					}
				}
				if (index > -1)
				{
					m_nrtlType = (e_nrtltype)valList.GetValue(index);
				}	
			}
		}

		public string TranslateNrtlToText()
		{
			// Returns the member name for the same two class and model pairs and an empty string
			// otherwise.
			string nrtlType = string.Empty;
			if(m_regClass == null)
			{
				return nrtlType;
			}
			string[] nameList = Enum.GetNames(typeof(e_nrtltype));
			Array valList = Enum.GetValues(typeof(e_nrtltype));
			int index = -1;
			if ((m_regClass.Equals("LACT") && m_modelType.Equals("NRTL")) || 
				(m_regClass.Equals("EOS") && m_modelType.Equals("TBC")))
			{
				for(int i=0; i<valList.Length; i++)
				{
					if(m_nrtlType.Equals((e_nrtltype)valList.GetValue(i)))
					{
						index = i;	
						break;
					}
				}
				if (index > -1)
				{
					nrtlType = nameList[index];
				}	
			}
			return nrtlType;
		}



		/// <summary>
		/// Unknown text falls back to NODIME rather than to an error value; wilsonType must not be
		/// null.
		/// </summary>
		public static e_WilsonUnit TranslateTextToWilson(string wilsonType)
		{
			string[] nameList = Enum.GetNames(typeof(e_WilsonUnit));
			Array valList = Enum.GetValues(typeof(e_WilsonUnit));
			int index = -1;
			for(int i=0; i<nameList.Length; i++)
			{
				if(wilsonType.Equals(nameList[i]))
				{
					index = i;	
					break;
				}
			}
			if (index != -1)
			{
				return (e_WilsonUnit)valList.GetValue(index);
			}
			else
				return e_WilsonUnit.NODIME;
		}

		/// <summary>
		/// A value that is not a member gives an empty string.
		/// </summary>
		public static string TranslateWilsonToText(e_WilsonUnit unit)
		{
			string type = string.Empty;
			string[] nameList = Enum.GetNames(typeof(e_WilsonUnit));
			Array valList = Enum.GetValues(typeof(e_WilsonUnit));
			int index = -1;
			for(int i=0; i<valList.Length; i++)
			{
				if(unit.Equals((e_WilsonUnit)valList.GetValue(i)))
				{
					index = i;	
					break;
				}
			}
			if (index != -1)
			{
				type = nameList[index];
			}
			return type;
		}
 
		/// <summary>
		/// Builds a new table on each call, keyed by e_DSVARS member name with the display name as
		/// value. Each alias pair maps to the same display name, so reverse lookups can land on
		/// either name of the pair.
		/// </summary>
		public static Hashtable GetTDepPropEntries()
		{
			Hashtable tDepPropEntries = new Hashtable();
			tDepPropEntries.Add("DSVARS_VP", "Vapor Pressure");
			tDepPropEntries.Add("DSVARS_PSAT", "Vapor Pressure");
			tDepPropEntries.Add("DSVARS_LIQDEN", "Sat Liquid Density");
			tDepPropEntries.Add("DSVARS_SOLDEN", "Sat Solid Density");
			tDepPropEntries.Add("DSVARS_RHOLSAT", "Sat Liquid Density");
			tDepPropEntries.Add("DSVARS_RHOSSAT", "Sat Solid Density");
			tDepPropEntries.Add("DSVARS_IGENTH", "Ideal Gas Enthalpy");
			tDepPropEntries.Add("DSVARS_HIDEAL", "Ideal Gas Enthalpy");
			tDepPropEntries.Add("DSVARS_HLSAT", "Sat Liquid Enthalpy");
			tDepPropEntries.Add("DSVARS_HSSAT", "Sat Solid Enthalpy");
			tDepPropEntries.Add("DSVARS_LATHEAT", "Latent Heat");
			tDepPropEntries.Add("DSVARS_HVAPORIZE", "Latent Heat");
			tDepPropEntries.Add("DSVARS_LIQCOND", "Sat Liq Therm Cond");
			tDepPropEntries.Add("DSVARS_VAPCOND", "Sat Vap Therm Cond");
			tDepPropEntries.Add("DSVARS_CONDLSAT", "Sat Liq Therm Cond");
			tDepPropEntries.Add("DSVARS_CONDVSAT", "Sat Vap Therm Cond");

			tDepPropEntries.Add("DSVARS_LIQVISC", "Sat Liquid Viscosity");
			tDepPropEntries.Add("DSVARS_VISCLSAT", "Sat Liquid Viscosity");
			tDepPropEntries.Add("DSVARS_VAPVISC", "Sat Vapor Viscosity");
			tDepPropEntries.Add("DSVARS_VISCVSAT", "Sat Vapor Viscosity");
			tDepPropEntries.Add("DSVARS_SURF", "Surface Tension");
			tDepPropEntries.Add("DSVARS_SURFACE", "Surface Tension");					

			return tDepPropEntries;
		}

		/// <summary>
		/// Lists the e_nrtltype member names without NONRTLTYPE and LASTNRTLTYPE, so
		/// TranslateTextToNrtl accepts each entry.
		/// </summary>
		public static ArrayList GetNRTLTypes()
		{
			ArrayList types = new ArrayList();
			types.Add("NRTL3");
			types.Add("NRTL5");
			types.Add("NRTL6");
			types.Add("NRTL8");
			types.Add("NRTL10");
			types.Add("NRTL14");
			return types;
		}
		/// <summary>
		/// Write the local data into db based on the relevant ids.
		/// </summary>
		public void WriteBackData()
		{
			// Ids are looked up from the case and option names, so both must name existing
			// records. The description is written before the try block, so it is saved even when
			// later writes fail, and its errors are not caught here.
			RGDataAccess rgda = RGDataAccess.getInstance();

			int caseId = rgda.getRegressCaseId(m_caseName);
			int calcOptId = rgda.getCalcOption(caseId,m_calcOptName);

			rgda.setCalcOptDescription(caseId, calcOptId, m_desc);
			short RegClass = TranslateTextToRegClass();			
			short objFunType = -1;
			double objFunVal = -1;
			// Translate the Method and Equation

			objFunType = GetObjFuncType(m_objFunction);
			// Any failure stops the remaining writes; the error is shown and isModifed stays set.
			try
			{
				// The first call writes class, iteration limit, display accuracy and tolerance;
				// Decimal.ToInt32 throws if MaxIters exceeds the int range. An objective-function
				// name missing from the table is written as code -1.
				rgda.SetBasicDetails(caseId, calcOptId, RegClass, 
					-1, Decimal.ToInt32(m_maxIters), Convert.ToInt32(m_accuracy), m_tolerance);
				rgda.SetBasicDetails(caseId, calcOptId, objFunType, m_useKval,
					m_aggrResid);

				// An empty solver is stored as NONLN, and the field itself is changed to that
				// text.
				if(solverId == null || solverId.Equals(""))
					solverId = "NONLN";
				rgda.SetBasicDetails3(caseId, calcOptId,
					Convert.ToInt16(CalcOption.TranslateTextToSolver(solverId)),
					centralDiff, checkDeriv, 
					Convert.ToInt32(this.prn1), Convert.ToInt32(this.prn2), Convert.ToInt32(this.prn3), Convert.ToInt32(this.fortIO));
				
				// ALPHA, EOS and LACT store a system code, and HMIX and VMIX a mix type, both from
				// TranslateTextToSystem. ModelType must hold a label from the matching list, or -1
				// is written.
				if (m_regClass.Equals("ALPHA") || 
					m_regClass.Equals("EOS") ||
					m_regClass.Equals("LACT"))
				{
					short system = TranslateTextToSystem();
					rgda.SetSystem(caseId, calcOptId, system);
				}
				else
				if (m_regClass.Equals("HMIX") || 
					m_regClass.Equals("VMIX"))
				{
					short hmixType = TranslateTextToSystem();
					rgda.SetHmixType(caseId, calcOptId, hmixType);
				}
				// PROPERTY writes the property code, equation, raw log basis number and both units
				// in one call.
				if (m_regClass.Equals("PROPERTY"))
				{
					short tDepProp = this.TranslateTextToTDepProp();
					rgda.SetCorrelation(caseId, calcOptId, tDepProp, 
						m_equation, (int)m_logBasis,
						m_tempUnit, m_propUnit);
				}	
				if (m_regClass.Equals("ALPHA"))
					rgda.SetAlphaFrom(caseId, calcOptId, (short) m_equation);						
				
				if ((m_regClass.Equals("LACT") && m_modelType.Equals("NRTL")) || 
					(m_regClass.Equals("EOS") && m_modelType.Equals("TBC")))
					rgda.SetLactData(caseId, calcOptId, -1, (short)m_nrtlType);

				// A non-empty MethodSlate must parse as an integer.
				if(this.MethodSlate != null)
				{
					if(this.MethodSlate != "")
					{
						rgda.SetMethodSlateForCalcOpt(caseId, calcOptId, Convert.ToInt32(this.MethodSlate));
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				return;
			}
			
			isModifed = false;
		}

		/// <summary>
		/// Update the local instance form the data from server.
		/// </summary>
		public static CalcOption ReadServerData(int caseId, int calcOptId)
		{
			// Each step reads one group of settings. RegClass must be translated before the class
			// branches, and the model type must be restored before the NRTL data is read.
			CalcOption curCalcOpt;
			RGDataAccess rgda = RGDataAccess.getInstance();						
			curCalcOpt = rgda.getCalcOption(caseId, calcOptId);			

			curCalcOpt.Desc = rgda.getCalcOptDescription(caseId, calcOptId); 

			ArrayList attrList = rgda.GetBasicDetails(caseId, calcOptId);
			short RegClass = -1;
			short objFunType = -1;
			// Element 1 is first stored as ObjFunction text; when GetBasicDetails2 returns data,
			// the name from the objective-function table replaces it.
			if(attrList != null && attrList.Count > 0)
			{
				RegClass = (short)attrList[0];
				curCalcOpt.ObjFunction = Convert.ToDouble(attrList[1]).ToString();
				curCalcOpt.MaxIters = Convert.ToDecimal(attrList[2]);
				curCalcOpt.Accuracy = Convert.ToInt32(attrList[3]);
			}
			// The method slate code is kept as decimal text so WriteBackData can parse it back.
			curCalcOpt.MethodSlate = rgda.GetMethodSlateForCalcOpt(caseId, calcOptId).ToString();	
			
			attrList = rgda.GetBasicDetails2(caseId, calcOptId);
			if(attrList != null && attrList.Count > 0)
			{
				objFunType = (short)attrList[0];
				curCalcOpt.ObjFunction = GetObjFuncName(objFunType);
				curCalcOpt.UseKval = (bool)attrList[1];
				curCalcOpt.AggrResid = (bool)attrList[2];
			}

			attrList = rgda.GetBasicDetails3(caseId, calcOptId);
			if(attrList != null && attrList.Count > 0)
			{
				curCalcOpt.SolverId = CalcOption.TranslateSolverToText((short)attrList[0]);
				curCalcOpt.CentralDiff = (bool)attrList[1];
				curCalcOpt.CheckDeriv = (bool)attrList[2];
				curCalcOpt.Prn1 = (int)attrList[3];
				curCalcOpt.Prn2 = (int)attrList[4];
				curCalcOpt.Prn3 = (int)attrList[5];
				curCalcOpt.FortIO = (int)attrList[6];
			}
						

			// If GetBasicDetails returned nothing the class stays -1, which maps to NOENTRY, so
			// none of the class branches below run.
			curCalcOpt.TranslateRegClassToText(RegClass);

			if (curCalcOpt.RegClass.Equals("ALPHA") || 
				curCalcOpt.RegClass.Equals("EOS") ||
				curCalcOpt.RegClass.Equals("LACT"))
			{
				short system = rgda.GetSystem(caseId, calcOptId);
				curCalcOpt.TranslateSystemToText(system);
			}
			else
			if (curCalcOpt.RegClass.Equals("HMIX") || 
				curCalcOpt.RegClass.Equals("VMIX"))
			{
				short hmixType = rgda.GetHmixType(caseId, calcOptId);
				curCalcOpt.TranslateSystemToText(hmixType);
			}

			if (curCalcOpt.RegClass.Equals("ALPHA"))
			{
				short alphaf = rgda.GetAlphaFrom(caseId, calcOptId);
				curCalcOpt.Equation = (int)alphaf;
			}
			
			if (curCalcOpt.RegClass.Equals("PROPERTY"))
			{
				attrList = rgda.GetCorrelation(caseId, calcOptId);
				
				// Only a five-element result is applied: property code, equation, log basis,
				// temperature unit and property unit.
				if(attrList != null && attrList.Count == 5)
				{
					curCalcOpt.TranslateTDepPropToText((short)attrList[0]);
					curCalcOpt.Equation = (int)attrList[1];
					curCalcOpt.LogBasis = (e_logBasis)attrList[2];
					curCalcOpt.TempUnit = (string)attrList[3];
					curCalcOpt.PropUnit = (string)attrList[4];
				}
			}

			if (curCalcOpt.RegClass.Equals("LACT"))
			{
				if (curCalcOpt.ModelType != null)
				{
					if (curCalcOpt.ModelType.Equals("NRTL"))
					{
						attrList = rgda.GetLactData(caseId, calcOptId);				
						// Element 1 of the LACT data holds the NRTL type code; it is cast to the
						// enum without a range check.
						short nrtlType = (short)attrList[1];									
						curCalcOpt.NrtlType = (e_nrtltype)nrtlType;	
					}
				}
			}
			else if (curCalcOpt.RegClass.Equals("EOS"))
			{
				if (curCalcOpt.ModelType != null)
				{
					if (curCalcOpt.ModelType.Equals("TBC"))
					{		
						attrList = rgda.GetLactData(caseId, calcOptId);				
						short nrtlType = (short)attrList[1];									
						curCalcOpt.NrtlType = (e_nrtltype)nrtlType;	
					}
				}
			}
			attrList = rgda.GetBasicDetails3(caseId, calcOptId);
			if(attrList != null && attrList.Count > 0)
			{
				curCalcOpt.SolverId = TranslateSolverToText((short)attrList[0]);
				curCalcOpt.CentralDiff = (bool)attrList[1];
				curCalcOpt.CheckDeriv = (bool)attrList[2];
				curCalcOpt.Prn1 = (int)attrList[3];
				curCalcOpt.Prn2 = (int)attrList[4];
				curCalcOpt.Prn3 = (int)attrList[5];
				curCalcOpt.FortIO = (int)attrList[6];
			}

			// A missing model type becomes None, which IsValidCalcOption treats as having no
			// model.
			if (curCalcOpt.ModelType == null)
				curCalcOpt.ModelType = "None";
			return curCalcOpt;				

		}

		public static string[] GetObjFuncNames()
		{
			// Returns names ordered by their codes: values are sorted ascending, and for each one
			// the first key with that value is taken. With A→2 and B→1 the result is B, A. Returns
			// null when the table is empty or was not loaded.
			string[] names = null;
			if(objFuncAttrs != null && objFuncAttrs.Count>0)
			{
				names = new string[objFuncAttrs.Count];
				int j=0;
				ArrayList al=new ArrayList(objFuncAttrs.Values);
				al.Sort();
				for(int i=0;i<al.Count;i++)
				{
					foreach(object key in objFuncAttrs.Keys)
					{
						if((short)al[j]==(short)objFuncAttrs[key])
						{
							names[j]=key.ToString();
							j++;
							break;
						}
					}
				}
			}
			return names;
		}

		public static short GetObjFuncType(string objFuncName)
		{			
			// Unknown names, and a table that is null or empty, give -1.
			if(objFuncAttrs != null && objFuncAttrs.Count>0)
			{
				if(objFuncAttrs.ContainsKey(objFuncName))
					return (short)objFuncAttrs[objFuncName];
			}
			return -1;
		}

		public static string GetObjFuncName(short objFuncType)
		{			
			// Returns the first key found with the given code, or null when no key has it.
			short temp = -1;
			string key=null;
			if(objFuncAttrs != null && objFuncAttrs.Count>0)
			{
				foreach(object skey in objFuncAttrs.Keys)
				{
					temp=(short)objFuncAttrs[skey];
					if(temp==objFuncType)
					{
						key=skey.ToString();
						break;
					}
				}
			}
			return key;
		}
		public static CalcOption.e_SOLVER TranslateTextToSolver(string solver)
		{
			// Exact, case-sensitive match against e_SOLVER names, returning NOENTRY_SOLVER for
			// unknown text. solver must not be null, which WriteBackData ensures by defaulting to
			// NONLN.
			string [] valueNames = Enum.GetNames(typeof(CalcOption.e_SOLVER));
			Array values = Enum.GetValues(typeof(CalcOption.e_SOLVER));
			int index = -1;
			for(int j = 0; j < valueNames.Length; j++)
			{
				if(solver.Equals(valueNames[j]))
				{
					index = j;
					break;
				}
			}
			if(index != -1)
			{
				return (CalcOption.e_SOLVER)values.GetValue(index);
			}
			else
				return CalcOption.e_SOLVER.NOENTRY_SOLVER;
		
		}

		public static string TranslateSolverToText(short solverId)
		{
			// Unknown codes give an empty string; code 0 gives NONLN.
			string solver = "";
			string [] valueNames = Enum.GetNames(typeof(CalcOption.e_SOLVER));
			Array values = Enum.GetValues(typeof(CalcOption.e_SOLVER));
			int index = -1;
			for(int j = 0; j < values.Length; j++)
			{
				if(solverId.Equals((short)(CalcOption.e_SOLVER)values.GetValue(j)))
				{
					index = j;
					break;
				}
			}
			if(index != -1)
			{
				solver = valueNames[index];
			}
			return solver;
		
		}

		// Function to check if a calcOption is a valid regression calculation
		public static bool IsValidCalcOption(int caseId, int calcOptId)
		{
			// Reads the option fresh from the server and checks that its class has the least it
			// needs to run. PROPERTY needs a model and an equation above 0; ALPHA, EOS and HMIX
			// need a real model (not None, or NOHMIX for HMIX). LACT with NRTL and EOS with TBC
			// also need an NRTL type other than NONRTLTYPE; any other class, including VMIX, is
			// invalid.
			CalcOption co = CalcOption.ReadServerData(caseId, calcOptId);
			if(co.RegClass != null)
			{
				// ReadServerData replaces a null model type with None. For PROPERTY, an unmatched
				// property code leaves it empty, which fails this test.
				if(co.RegClass.Equals("PROPERTY") && (co.ModelType.Equals("") == false))
				{
					if(co.ModelType != null)
					{
						if(co.Equation > 0)
						{
							return true;
						}
						else
							return false;
					}
					else
						return false;
				}
				else if(co.RegClass.Equals("ALPHA") && (co.ModelType.Equals("None") == false))
				{
					if(co.ModelType != null)
					{
						return true;
					}
					else
						return false;
				}
				else if(co.RegClass.Equals("LACT") )
				{
					if(co.ModelType != null && co.ModelType.Equals("None") == false)
					{
						if(co.ModelType.Equals("NRTL"))
						{
							if(co.NrtlType >0)
							{
								return true;
							}
							else
								return false;
						}
						else
							return true;
					}
					else
						return false;
				}
				else if((co.RegClass.Equals("EOS") && (co.ModelType.Equals("TBC") == true)))
				{
					// The TBC test comes before the general EOS test, so a TBC option without an
					// NRTL type is rejected instead of passing as a plain EOS model.
					if(co.NrtlType>0)
					{
						return true;
					}
					else
						return false;
				}
				else if(co.RegClass.Equals("EOS") && (co.ModelType.Equals("None") == false))
				{
					if(co.ModelType != null)
					{
						return true;
					}
					else
						return false;
				}

				else if(co.RegClass.Equals("HMIX") && (co.ModelType.Equals("NOHMIX") == false))
				{
					if(co.ModelType != null)
					{
						return true;
					}
					else
						return false;
				}
				else
					return false;
			}
			return false;				
		}
	}
}
