/*
 * Defines plain data-transfer types. There is a result envelope, ReturnObject, and records for
 * users, employees, customers and their contacts, AMC headers and lines, BREP entries, addresses,
 * states, roles, settings, grades and employee grading. Each value sits in a private backing field
 * behind a property marked as a data member; a few setters are private. No type declares a
 * constructor, validation or logic, so unset members keep CLR defaults: null, 0, false or
 * DateTime.MinValue. Member nests EmployeeDetails and CustomerDetails, and both of those nest
 * AddressDetails, so serializing a Member carries the whole tree.
 */
namespace GalvaTia
{
    using System.Runtime.Serialization;
    using System;
    
    
    /// <summary>
    /// Response envelope returned by every Modules method. After a caught exception Status is -1,
    /// Data is empty and ErrMsg holds the message. DeleteModule sets Status 0 and an empty ErrMsg
    /// on success. The explicit contract name and namespace fix its data contract identity
    /// regardless of the class name.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ReturnObject", Namespace="http://schemas.datacontract.org/2004/07/GalvaTia")]
    public class ReturnObject : object
    {
        
        /// <summary>
        /// Data is a string, so when it carries table JSON, serializing the envelope nests that
        /// JSON as an escaped string. Readers must parse it a second time.
        /// </summary>
        private string DataField;
        
        /// <summary>
        /// Defaults to 0 in a fresh envelope, the same value DeleteModule writes for success.
        /// </summary>
        private int StatusField;
        
        /// <summary>
        /// Null until assigned; the Modules methods set it to the exception message on failure and
        /// DeleteModule sets it empty on success.
        /// </summary>
        private string ErrMsgField;
        
        /// <summary>
        /// Kept as text rather than a typed object, so one envelope type serves every operation
        /// whatever shape its result has.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Data
        {
            get
            {
                return this.DataField;
            }
            set
            {
                this.DataField = value;
            }
        }
        
        /// <summary>
        /// Only 0 and -1 are written in the Modules methods shown; any other integer is still
        /// accepted here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status
        {
            get
            {
                return this.StatusField;
            }
            set
            {
                this.StatusField = value;
            }
        }
        
        /// <summary>
        /// Carries just the exception message, never a stack trace.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrMsg
        {
            get
            {
                return this.ErrMsgField;
            }
            set
            {
                this.ErrMsgField = value;
            }
        }
    }

    /// <summary>
    /// User record holding login fields, status and role values, flags, and optional nested
    /// employee and customer details. It is the only type besides ReturnObject with an explicit
    /// data contract name and namespace.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="Member", Namespace="http://schemas.datacontract.org/2004/07/GalvaTia")]
    public class Member : object
    {
        
        /// <summary>
        /// Backing field for UserID, which only this class can assign through the private setter.
        /// </summary>
        private string UserIDField;
        
        private string UserPwdField;
        
        /// <summary>
        /// Unrelated to ReturnObject.Status even though the name matches; this one belongs to the
        /// user record.
        /// </summary>
        private int StatusField;
        
        private int RoleIDField;
        
        private string UserNameField;
        
        private int IsActiveField;
        
        /// <summary>
        /// Backing field kept as a string, so no date parsing happens when it is set.
        /// </summary>
        private string LastLoginDtField;
        
        private bool IsAdminField;
        
        private GalvaTia.EmployeeDetails EmpDetailsField;
        
        private GalvaTia.CustomerDetails CustomerDetailsField;
        
        private string LoggedInUserIDField;
        
        private string RecModeField;
        
        private string ResetPwdUIDField;
        
        /// <summary>
        /// The setter is private, so other code can read the ID but not assign it. A value can only
        /// come from inside the class or from a serializer that writes private setters; otherwise
        /// it stays null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserID
        {
            get
            {
                return this.UserIDField;
            }
            // Private setter; nothing in Member calls it, so assignment happens only through
            // serialization.
            private set
            {
                this.UserIDField = value;
            }
        }
        
        /// <summary>
        /// Public string with no length or format check here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserPwd
        {
            get
            {
                return this.UserPwdField;
            }
            set
            {
                this.UserPwdField = value;
            }
        }
        
        /// <summary>
        /// Plain int with no range limit; defaults to 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status
        {
            get
            {
                return this.StatusField;
            }
            set
            {
                this.StatusField = value;
            }
        }
        
        /// <summary>
        /// Same int type as Role.RoleID, but only the number is stored, not a Role object.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RoleID
        {
            get
            {
                return this.RoleIDField;
            }
            set
            {
                this.RoleIDField = value;
            }
        }
        
        /// <summary>
        /// Separate from the name parts in EmployeeDetails; nothing here keeps them in step.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserName
        {
            get
            {
                return this.UserNameField;
            }
            set
            {
                this.UserNameField = value;
            }
        }
        
        /// <summary>
        /// An int rather than a bool, unlike IsAdmin, so the value is a number and any integer
        /// passes.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IsActive
        {
            get
            {
                return this.IsActiveField;
            }
            set
            {
                this.IsActiveField = value;
            }
        }

        /// <summary>
        /// A string, not a DateTime, so its text is stored as given with no format check. Like
        /// UserID its setter is private.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastLoginDt
        {
            get
            {
                return this.LastLoginDtField;
            }
            // Private like UserID's setter, so only serialization or this class can fill it.
            private set
            {
                this.LastLoginDtField = value;
            }
        }
        
        /// <summary>
        /// The only bool flag in Member; defaults to false when absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsAdmin
        {
            get
            {
                return this.IsAdminField;
            }
            set
            {
                this.IsAdminField = value;
            }
        }
        
        /// <summary>
        /// Null unless supplied, so code reading employee fields through a Member must check it
        /// first.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GalvaTia.EmployeeDetails EmpDetails
        {
            get
            {
                return this.EmpDetailsField;
            }
            set
            {
                this.EmpDetailsField = value;
            }
        }
        
        /// <summary>
        /// Null unless supplied; a Member can carry this, EmpDetails, both or neither.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GalvaTia.CustomerDetails CustomerDetails
        {
            get
            {
                return this.CustomerDetailsField;
            }
            set
            {
                this.CustomerDetailsField = value;
            }
        }
        
        /// <summary>
        /// Has a public setter, unlike UserID, so callers may set it freely on any Member they
        /// build.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoggedInUserID
        {
            get
            {
                return this.LoggedInUserIDField;
            }
            set
            {
                this.LoggedInUserIDField = value;
            }
        }
        
        /// <summary>
        /// Free text; no set of allowed values is checked here. The same member appears on
        /// EmployeeDetails, CustomerDetails and several other records below.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecMode
        {
            get
            {
                return this.RecModeField;
            }
            set
            {
                this.RecModeField = value;
            }
        }
        
        /// <summary>
        /// A plain string with a public setter; no format is enforced here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResetPwdUID
        {
            get
            {
                return this.ResetPwdUIDField;
            }
            set
            {
                this.ResetPwdUIDField = value;
            }
        }
    }

    /// <summary>
    /// Employee master record covering identity, personal data, dates, IDs, education, previous
    /// job, bank details, two addresses, an emergency contact, document-received flags, a photo and
    /// role flags. It carries no DataContract attribute, unlike ReturnObject and Member.
    /// </summary>
    public class EmployeeDetails : object
    {
        
        private string RecModeField;
        
        private string EmployeeIDField;
        
        /// <summary>
        /// Backing field for the UserID property, whose setter is private.
        /// </summary>
        private string UserIDField;
        
        private string FirstNameField;
        
        private string MiddleNameField;
        
        private string LastNameField;
        
        private string GenderField;
        
        private string MaritalStatusField;
        
        /// <summary>
        /// Nullable so a missing birth date stays null instead of DateTime.MinValue; the other
        /// nullable dates below behave the same.
        /// </summary>
        private System.Nullable<System.DateTime> BirthDateField;
        
        private System.Nullable<System.DateTime> AnniversaryDateField;
        
        /// <summary>
        /// Not nullable, so an absent department reads as 0.
        /// </summary>
        private int DepartmentIDField;
        
        private string DesignationField;
        
        private System.Nullable<System.DateTime> JoinDateField;
        
        private System.Nullable<System.DateTime> LeaveDateField;
        
        private string PersonalEmailIDField;
        
        private string PassportNoField;
        
        private System.Nullable<System.DateTime> PassportExpDateField;
        
        private string AadhaarNoField;
        
        private string PANNoField;
        
        /// <summary>
        /// Int flag, not bool; defaults to 0.
        /// </summary>
        private int IsActiveField;
        
        private string HighestEducationField;
        
        /// <summary>
        /// Not nullable, so an omitted year reads as 0, while MSCertYearOfPassing can be null.
        /// </summary>
        private int YearOfPassingField;
        
        private string MSCertNameField;
        
        private string MSCertIDField;
        
        /// <summary>
        /// Nullable, so an absent certification year stays null rather than 0.
        /// </summary>
        private System.Nullable<int> MSCertYearOfPassingField;
        
        private string SoftwareSkillsField;
        
        private string OtherSkillsField;
        
        private string PrevCompNameField;
        
        private string PrevLocationField;
        
        private string PrevDesignationField;
        
        private string PrevReportingMgrField;
        
        /// <summary>
        /// Nullable so an unknown duration stays null and is not confused with 0 months.
        /// </summary>
        private System.Nullable<int> PrevMonthsWorkedField;
        
        private string ResonForLeavingField;
        
        private string BankNameField;
        
        private string BankAccNoField;
        
        private string IFSCCodeField;
        
        private string BankBranchField;
        
        private string BankCityField;
        
        private string CContactNameField;
        
        /// <summary>
        /// Held apart from CAddress.AddressID; this class does not keep the two equal.
        /// </summary>
        private int AddressIDField;
        
        /// <summary>
        /// Nested address object, null unless supplied.
        /// </summary>
        private GalvaTia.AddressDetails CAddressField;
        
        private string PContactNameField;
        
        /// <summary>
        /// Held apart from PAddress.AddressID in the same way AddressID is held apart from
        /// CAddress.
        /// </summary>
        private int PAddressIDField;
        
        private GalvaTia.AddressDetails PAddressField;
        
        private string EContactNameField;
        
        private string EContactNoField;
        
        /// <summary>
        /// One of seven int document flags; each defaults to 0 and accepts any integer.
        /// </summary>
        private int EduDocRecdField;
        
        private int MSCertDocRecdField;
        
        private int CommAddDocRecdField;
        
        private int PermAddDocRecdField;
        
        private int AadhaarDocRecdField;
        
        private int PanCardRecdField;
        
        private int PassportRecdField;
        
        /// <summary>
        /// Photo content kept as a string alongside its content type and file name; nothing here
        /// encodes, decodes or checks it.
        /// </summary>
        private string PhotoField;
        
        private string PhotoContentTypeField;
        
        private string PhotoFileNameField;
        
        private string MachineIdField;
        
        private System.Nullable<System.DateTime> ConfirmationDateField;
        
        /// <summary>
        /// Int role flag like IsProjectManager and IsHR; none is a bool.
        /// </summary>
        private int IsApprovalUserField;
        
        private int IsProjectManagerField;
        
        private int IsHRField;
        
        /// <summary>
        /// A long, unlike the int IDs elsewhere, so it holds 64-bit values; defaults to 0.
        /// </summary>
        private long TicketIDField;
        
        private string NAVEmpDimCodeField;
        
        private string NAVVendorNoField;
        
        /// <summary>
        /// Free text with no checked values, as on Member.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecMode
        {
            get
            {
                return this.RecModeField;
            }
            set
            {
                this.RecModeField = value;
            }
        }
        
        /// <summary>
        /// String ID, so leading zeros or letters in an ID survive unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmployeeID
        {
            get
            {
                return this.EmployeeIDField;
            }
            set
            {
                this.EmployeeIDField = value;
            }
        }
        
        /// <summary>
        /// JsonProperty lets Json.NET write through the private setter during deserialization, so
        /// UserID can be filled from JSON while other code still cannot assign it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        public string UserID
        {
            get
            {
                return this.UserIDField;
            }
            // Private, so outside code reads UserID but cannot change it.
            private set
            {
                this.UserIDField = value;
            }
        }
        
        /// <summary>
        /// Name parts are stored separately; no combined full name is built here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName
        {
            get
            {
                return this.FirstNameField;
            }
            set
            {
                this.FirstNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MiddleName
        {
            get
            {
                return this.MiddleNameField;
            }
            set
            {
                this.MiddleNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName
        {
            get
            {
                return this.LastNameField;
            }
            set
            {
                this.LastNameField = value;
            }
        }
        
        /// <summary>
        /// Free text; no allowed values are enforced.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Gender
        {
            get
            {
                return this.GenderField;
            }
            set
            {
                this.GenderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MaritalStatus
        {
            get
            {
                return this.MaritalStatusField;
            }
            set
            {
                this.MaritalStatusField = value;
            }
        }
        
        /// <summary>
        /// Nullable: a null or absent value stays null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> BirthDate
        {
            get
            {
                return this.BirthDateField;
            }
            set
            {
                this.BirthDateField = value;
            }
        }
        
        /// <summary>
        /// Nullable like BirthDate, so an employee without this date keeps null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> AnniversaryDate
        {
            get
            {
                return this.AnniversaryDateField;
            }
            set
            {
                this.AnniversaryDateField = value;
            }
        }
        
        /// <summary>
        /// An int with no link to any department object; 0 when unset.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DepartmentID
        {
            get
            {
                return this.DepartmentIDField;
            }
            set
            {
                this.DepartmentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Designation
        {
            get
            {
                return this.DesignationField;
            }
            set
            {
                this.DesignationField = value;
            }
        }
        
        /// <summary>
        /// Nullable; no order is enforced between JoinDate, ConfirmationDate and LeaveDate.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> JoinDate
        {
            get
            {
                return this.JoinDateField;
            }
            set
            {
                this.JoinDateField = value;
            }
        }
        
        /// <summary>
        /// Nullable, so it stays null until a value is supplied.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> LeaveDate
        {
            get
            {
                return this.LeaveDateField;
            }
            set
            {
                this.LeaveDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonalEmailID
        {
            get
            {
                return this.PersonalEmailIDField;
            }
            set
            {
                this.PersonalEmailIDField = value;
            }
        }
        
        /// <summary>
        /// String, so letters in the number are kept as given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PassportNo
        {
            get
            {
                return this.PassportNoField;
            }
            set
            {
                this.PassportNoField = value;
            }
        }
        
        /// <summary>
        /// Nullable; an absent expiry stays null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> PassportExpDate
        {
            get
            {
                return this.PassportExpDateField;
            }
            set
            {
                this.PassportExpDateField = value;
            }
        }
        
        /// <summary>
        /// Kept as a string, so leading zeros are preserved.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AadhaarNo
        {
            get
            {
                return this.AadhaarNoField;
            }
            set
            {
                this.AadhaarNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PANNo
        {
            get
            {
                return this.PANNoField;
            }
            set
            {
                this.PANNoField = value;
            }
        }
        
        /// <summary>
        /// Int flag defaulting to 0, same pattern as Member.IsActive.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IsActive
        {
            get
            {
                return this.IsActiveField;
            }
            set
            {
                this.IsActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HighestEducation
        {
            get
            {
                return this.HighestEducationField;
            }
            set
            {
                this.HighestEducationField = value;
            }
        }
        
        /// <summary>
        /// Plain int; 0 means the value was never set or was sent as 0, since the two cannot be
        /// told apart.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int YearOfPassing
        {
            get
            {
                return this.YearOfPassingField;
            }
            set
            {
                this.YearOfPassingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MSCertName
        {
            get
            {
                return this.MSCertNameField;
            }
            set
            {
                this.MSCertNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MSCertID
        {
            get
            {
                return this.MSCertIDField;
            }
            set
            {
                this.MSCertIDField = value;
            }
        }
        
        /// <summary>
        /// Nullable int, so a null value stays null, unlike YearOfPassing.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MSCertYearOfPassing
        {
            get
            {
                return this.MSCertYearOfPassingField;
            }
            set
            {
                this.MSCertYearOfPassingField = value;
            }
        }
        
        /// <summary>
        /// Single free-text string; no list splitting happens here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SoftwareSkills
        {
            get
            {
                return this.SoftwareSkillsField;
            }
            set
            {
                this.SoftwareSkillsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OtherSkills
        {
            get
            {
                return this.OtherSkillsField;
            }
            set
            {
                this.OtherSkillsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrevCompName
        {
            get
            {
                return this.PrevCompNameField;
            }
            set
            {
                this.PrevCompNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrevLocation
        {
            get
            {
                return this.PrevLocationField;
            }
            set
            {
                this.PrevLocationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrevDesignation
        {
            get
            {
                return this.PrevDesignationField;
            }
            set
            {
                this.PrevDesignationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrevReportingMgr
        {
            get
            {
                return this.PrevReportingMgrField;
            }
            set
            {
                this.PrevReportingMgrField = value;
            }
        }
        
        /// <summary>
        /// Nullable, so it can stay empty when no previous job is recorded.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PrevMonthsWorked
        {
            get
            {
                return this.PrevMonthsWorkedField;
            }
            set
            {
                this.PrevMonthsWorkedField = value;
            }
        }
        
        /// <summary>
        /// Free text; the property name is used as the serialized member name as written.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResonForLeaving
        {
            get
            {
                return this.ResonForLeavingField;
            }
            set
            {
                this.ResonForLeavingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankName
        {
            get
            {
                return this.BankNameField;
            }
            set
            {
                this.BankNameField = value;
            }
        }
        
        /// <summary>
        /// String, so long numbers and leading zeros survive that a numeric type could lose.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankAccNo
        {
            get
            {
                return this.BankAccNoField;
            }
            set
            {
                this.BankAccNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IFSCCode
        {
            get
            {
                return this.IFSCCodeField;
            }
            set
            {
                this.IFSCCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankBranch
        {
            get
            {
                return this.BankBranchField;
            }
            set
            {
                this.BankBranchField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankCity
        {
            get
            {
                return this.BankCityField;
            }
            set
            {
                this.BankCityField = value;
            }
        }
        
        /// <summary>
        /// Name belonging to the CAddress block; the two are separate members.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CContactName
        {
            get
            {
                return this.CContactNameField;
            }
            set
            {
                this.CContactNameField = value;
            }
        }
        
        /// <summary>
        /// An int ID paired with CAddress but set independently of it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AddressID
        {
            get
            {
                return this.AddressIDField;
            }
            set
            {
                this.AddressIDField = value;
            }
        }
        
        /// <summary>
        /// Null unless supplied, so reading CAddress.City and similar members needs a null check.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GalvaTia.AddressDetails CAddress
        {
            get
            {
                return this.CAddressField;
            }
            set
            {
                this.CAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PContactName
        {
            get
            {
                return this.PContactNameField;
            }
            set
            {
                this.PContactNameField = value;
            }
        }
        
        /// <summary>
        /// Int ID paired with PAddress, stored independently of PAddress.AddressID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PAddressID
        {
            get
            {
                return this.PAddressIDField;
            }
            set
            {
                this.PAddressIDField = value;
            }
        }
        
        /// <summary>
        /// Second nested address, independent of CAddress; either can be null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GalvaTia.AddressDetails PAddress
        {
            get
            {
                return this.PAddressField;
            }
            set
            {
                this.PAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EContactName
        {
            get
            {
                return this.EContactNameField;
            }
            set
            {
                this.EContactNameField = value;
            }
        }
        
        /// <summary>
        /// String, so a leading plus or zero is kept.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EContactNo
        {
            get
            {
                return this.EContactNoField;
            }
            set
            {
                this.EContactNoField = value;
            }
        }
        
        /// <summary>
        /// Int flag; any integer is accepted, not just 0 and 1.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EduDocRecd
        {
            get
            {
                return this.EduDocRecdField;
            }
            set
            {
                this.EduDocRecdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MSCertDocRecd
        {
            get
            {
                return this.MSCertDocRecdField;
            }
            set
            {
                this.MSCertDocRecdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CommAddDocRecd
        {
            get
            {
                return this.CommAddDocRecdField;
            }
            set
            {
                this.CommAddDocRecdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PermAddDocRecd
        {
            get
            {
                return this.PermAddDocRecdField;
            }
            set
            {
                this.PermAddDocRecdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AadhaarDocRecd
        {
            get
            {
                return this.AadhaarDocRecdField;
            }
            set
            {
                this.AadhaarDocRecdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PanCardRecd
        {
            get
            {
                return this.PanCardRecdField;
            }
            set
            {
                this.PanCardRecdField = value;
            }
        }
        
        /// <summary>
        /// Last of the document flags, all stored as ints with default 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PassportRecd
        {
            get
            {
                return this.PassportRecdField;
            }
            set
            {
                this.PassportRecdField = value;
            }
        }
        
        /// <summary>
        /// Paired with PhotoContentType and PhotoFileName, but nothing here keeps the three
        /// consistent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Photo
        {
            get
            {
                return this.PhotoField;
            }
            set
            {
                this.PhotoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PhotoContentType
        {
            get
            {
                return this.PhotoContentTypeField;
            }
            set
            {
                this.PhotoContentTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PhotoFileName
        {
            get
            {
                return this.PhotoFileNameField;
            }
            set
            {
                this.PhotoFileNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineId
        {
            get
            {
                return this.MachineIdField;
            }
            set
            {
                this.MachineIdField = value;
            }
        }
        
        /// <summary>
        /// Nullable, so it stays null when the value is absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ConfirmationDate
        {
            get
            {
                return this.ConfirmationDateField;
            }
            set
            {
                this.ConfirmationDateField = value;
            }
        }
        
        /// <summary>
        /// Int flag, like IsProjectManager and IsHR, not a bool.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IsApprovalUser
        {
            get
            {
                return this.IsApprovalUserField;
            }
            set
            {
                this.IsApprovalUserField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IsProjectManager
        {
            get
            {
                return this.IsProjectManagerField;
            }
            set
            {
                this.IsProjectManagerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IsHR
        {
            get
            {
                return this.IsHRField;
            }
            set
            {
                this.IsHRField = value;
            }
        }
        
        /// <summary>
        /// Long ID; 0 when unset.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TicketID
        {
            get
            {
                return this.TicketIDField;
            }
            set
            {
                this.TicketIDField = value;
            }
        }
        
        /// <summary>
        /// Free-text code with no format check.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NAVEmpDimCode
        {
            get
            {
                return this.NAVEmpDimCodeField;
            }
            set
            {
                this.NAVEmpDimCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NAVVendorNo
        {
            get
            {
                return this.NAVVendorNoField;
            }
            set
            {
                this.NAVVendorNoField = value;
            }
        }
    }

    /// <summary>
    /// Customer record holding company name, GST and PAN numbers, one nested address, an optional
    /// contact ID and two int flags. It has no DataContract attribute.
    /// </summary>
    public class CustomerDetails : object
    {
        
        private string RecModeField;
        
        private string CustomerIDField;
        
        private string CompanyNameField;
        
        private string GSTNumberField;
        
        private string PANNumberField;
        
        /// <summary>
        /// Nested address, null unless supplied.
        /// </summary>
        private GalvaTia.AddressDetails AddressField;
        
        /// <summary>
        /// Nullable here, while CustomerContact.CustomerContactID is a plain int. A customer can
        /// lack a contact ID, but a contact record always has one, 0 by default.
        /// </summary>
        private System.Nullable<int> CustomerContactIDField;
        
        private int IsActiveField;
        
        /// <summary>
        /// Int flag defaulting to 0; no bool conversion happens here.
        /// </summary>
        private int SendTicketAgeingEmailField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecMode
        {
            get
            {
                return this.RecModeField;
            }
            set
            {
                this.RecModeField = value;
            }
        }
        
        /// <summary>
        /// String ID, matching the string CustomerID used on the contact, AMC and BREP records.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerID
        {
            get
            {
                return this.CustomerIDField;
            }
            set
            {
                this.CustomerIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CompanyName
        {
            get
            {
                return this.CompanyNameField;
            }
            set
            {
                this.CompanyNameField = value;
            }
        }
        
        /// <summary>
        /// String, so the value is stored exactly as given with no format check.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GSTNumber
        {
            get
            {
                return this.GSTNumberField;
            }
            set
            {
                this.GSTNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PANNumber
        {
            get
            {
                return this.PANNumberField;
            }
            set
            {
                this.PANNumberField = value;
            }
        }
        
        /// <summary>
        /// Single address, unlike the two on EmployeeDetails.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GalvaTia.AddressDetails Address
        {
            get
            {
                return this.AddressField;
            }
            set
            {
                this.AddressField = value;
            }
        }
        
        /// <summary>
        /// Nullable: an absent ID stays null rather than becoming 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CustomerContactID
        {
            get
            {
                return this.CustomerContactIDField;
            }
            set
            {
                this.CustomerContactIDField = value;
            }
        }
        
        /// <summary>
        /// Int flag defaulting to 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IsActive
        {
            get
            {
                return this.IsActiveField;
            }
            set
            {
                this.IsActiveField = value;
            }
        }
        
        /// <summary>
        /// Int flag; any integer is accepted.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SendTicketAgeingEmail
        {
            get
            {
                return this.SendTicketAgeingEmailField;
            }
            set
            {
                this.SendTicketAgeingEmailField = value;
            }
        }
    }

    /// <summary>
    /// Contact person record with its own int ID, a CustomerID string, name parts and gender, but
    /// no address.
    /// </summary>
    public class CustomerContact : object
    {
        
        private string RecModeField;
        
        /// <summary>
        /// Not nullable, so an omitted ID reads as 0.
        /// </summary>
        private int CustomerContactIDField;
        
        private string CustomerIDField;
        
        private string FirstNameField;
        
        private string MiddleNameField;
        
        private string LastNameField;
        
        private string GenderField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecMode
        {
            get
            {
                return this.RecModeField;
            }
            set
            {
                this.RecModeField = value;
            }
        }
        
        /// <summary>
        /// Plain int that defaults to 0, in contrast to the nullable
        /// CustomerDetails.CustomerContactID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CustomerContactID
        {
            get
            {
                return this.CustomerContactIDField;
            }
            set
            {
                this.CustomerContactIDField = value;
            }
        }
        
        /// <summary>
        /// String, same type as CustomerDetails.CustomerID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerID
        {
            get
            {
                return this.CustomerIDField;
            }
            set
            {
                this.CustomerIDField = value;
            }
        }
        
        /// <summary>
        /// Name parts are kept separately, as on EmployeeDetails.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName
        {
            get
            {
                return this.FirstNameField;
            }
            set
            {
                this.FirstNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MiddleName
        {
            get
            {
                return this.MiddleNameField;
            }
            set
            {
                this.MiddleNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName
        {
            get
            {
                return this.LastNameField;
            }
            set
            {
                this.LastNameField = value;
            }
        }
        
        /// <summary>
        /// Free text, no allowed values enforced.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Gender
        {
            get
            {
                return this.GenderField;
            }
            set
            {
                this.GenderField = value;
            }
        }
    }

    /// <summary>
    /// AMC header record holding a date range, purchased days and hours, rates, amounts, consumed,
    /// balance and carried-forward hours, audit fields, project and type. Values are only stored;
    /// for example, BalanceHours is not computed from PurchaseHours and ConsumedHours here.
    /// </summary>
    public class CustomerAMCDetails : object
    {
        
        private string RecModeField;
        
        private int CustAMCIDField;
        
        private string CustomerIDField;
        
        /// <summary>
        /// Not nullable, so an omitted date becomes DateTime.MinValue, and a JSON null makes
        /// Json.NET deserialization throw.
        /// </summary>
        private System.DateTime AMCStartDateField;
        
        private System.DateTime AMCEndDateField;
        
        /// <summary>
        /// Int, while ConsumedHours, BalanceHours and CarryFwdHours are decimal. A fractional value
        /// such as 2.5 fits those but not this one.
        /// </summary>
        private int PurchaseHoursField;
        
        /// <summary>
        /// Decimal keeps base-ten amounts exact; 0.1 plus 0.2 gives exactly 0.3, where a double
        /// would not.
        /// </summary>
        private decimal AMCPerDayRateField;
        
        private decimal AMCAmountField;
        
        private decimal ConsumedHoursField;
        
        private decimal BalanceHoursField;
        
        /// <summary>
        /// Int flag next to the decimal CarryFwdHours; nothing here ties one to the other.
        /// </summary>
        private int CarryFwdAMCHoursFlagField;
        
        private decimal CarryFwdHoursField;
        
        private string CreatedByField;
        
        /// <summary>
        /// Nullable, so an unset audit time stays null; ModifiedDateTime behaves the same.
        /// </summary>
        private System.Nullable<System.DateTime> CreatedDateTimeField;
        
        private string ModifiedByField;
        
        private System.Nullable<System.DateTime> ModifiedDateTimeField;
        
        /// <summary>
        /// Decimal, so half days such as 0.5 can be held even though PurchaseHours is an int.
        /// </summary>
        private decimal PurchaseDaysField;
        
        private int WorkingHoursPerDayField;
        
        private string LoggedInUserIDField;
        
        private int IsActiveField;
        
        private string ProjectIDField;
        
        /// <summary>
        /// Int code whose values are not defined in this type.
        /// </summary>
        private int AMCTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecMode
        {
            get
            {
                return this.RecModeField;
            }
            set
            {
                this.RecModeField = value;
            }
        }
        
        /// <summary>
        /// Int ID, 0 when unset.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CustAMCID
        {
            get
            {
                return this.CustAMCIDField;
            }
            set
            {
                this.CustAMCIDField = value;
            }
        }
        
        /// <summary>
        /// String, same type as CustomerDetails.CustomerID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerID
        {
            get
            {
                return this.CustomerIDField;
            }
            set
            {
                this.CustomerIDField = value;
            }
        }
        
        /// <summary>
        /// Non-nullable like AMCEndDate; no check that the start comes before the end.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime AMCStartDate
        {
            get
            {
                return this.AMCStartDateField;
            }
            set
            {
                this.AMCStartDateField = value;
            }
        }
        
        /// <summary>
        /// Non-nullable; an absent value becomes DateTime.MinValue.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime AMCEndDate
        {
            get
            {
                return this.AMCEndDateField;
            }
            set
            {
                this.AMCEndDateField = value;
            }
        }
        
        /// <summary>
        /// Whole hours only, because the type is int.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PurchaseHours
        {
            get
            {
                return this.PurchaseHoursField;
            }
            set
            {
                this.PurchaseHoursField = value;
            }
        }
        
        /// <summary>
        /// Decimal rate; no product with PurchaseDays is computed or checked here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AMCPerDayRate
        {
            get
            {
                return this.AMCPerDayRateField;
            }
            set
            {
                this.AMCPerDayRateField = value;
            }
        }
        
        /// <summary>
        /// Decimal, stored as given rather than derived.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AMCAmount
        {
            get
            {
                return this.AMCAmountField;
            }
            set
            {
                this.AMCAmountField = value;
            }
        }
        
        /// <summary>
        /// Decimal, so partial hours such as 1.25 are kept exactly.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ConsumedHours
        {
            get
            {
                return this.ConsumedHoursField;
            }
            set
            {
                this.ConsumedHoursField = value;
            }
        }
        
        /// <summary>
        /// Decimal; nothing here keeps it consistent with the other hour members.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal BalanceHours
        {
            get
            {
                return this.BalanceHoursField;
            }
            set
            {
                this.BalanceHoursField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CarryFwdAMCHoursFlag
        {
            get
            {
                return this.CarryFwdAMCHoursFlagField;
            }
            set
            {
                this.CarryFwdAMCHoursFlagField = value;
            }
        }
        
        /// <summary>
        /// Decimal hours; any value is accepted.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal CarryFwdHours
        {
            get
            {
                return this.CarryFwdHoursField;
            }
            set
            {
                this.CarryFwdHoursField = value;
            }
        }
        
        /// <summary>
        /// String user ID; ModifiedBy follows the same pattern.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CreatedBy
        {
            get
            {
                return this.CreatedByField;
            }
            set
            {
                this.CreatedByField = value;
            }
        }
        
        /// <summary>
        /// Nullable, so it stays null unless supplied.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDateTime
        {
            get
            {
                return this.CreatedDateTimeField;
            }
            set
            {
                this.CreatedDateTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModifiedBy
        {
            get
            {
                return this.ModifiedByField;
            }
            set
            {
                this.ModifiedByField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ModifiedDateTime
        {
            get
            {
                return this.ModifiedDateTimeField;
            }
            set
            {
                this.ModifiedDateTimeField = value;
            }
        }
        
        /// <summary>
        /// Decimal days, unlike the int WorkingHoursPerDay.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PurchaseDays
        {
            get
            {
                return this.PurchaseDaysField;
            }
            set
            {
                this.PurchaseDaysField = value;
            }
        }
        
        /// <summary>
        /// Int, same type as Settings.WorkingHoursPerDay; the two are separate members.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WorkingHoursPerDay
        {
            get
            {
                return this.WorkingHoursPerDayField;
            }
            set
            {
                this.WorkingHoursPerDayField = value;
            }
        }
        
        /// <summary>
        /// String with a public setter, as on the other records.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoggedInUserID
        {
            get
            {
                return this.LoggedInUserIDField;
            }
            set
            {
                this.LoggedInUserIDField = value;
            }
        }
        
        /// <summary>
        /// Int flag defaulting to 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IsActive
        {
            get
            {
                return this.IsActiveField;
            }
            set
            {
                this.IsActiveField = value;
            }
        }
        
        /// <summary>
        /// String ID; no project object is held.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProjectID
        {
            get
            {
                return this.ProjectIDField;
            }
            set
            {
                this.ProjectIDField = value;
            }
        }
        
        /// <summary>
        /// Plain int; 0 when unset.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AMCType
        {
            get
            {
                return this.AMCTypeField;
            }
            set
            {
                this.AMCTypeField = value;
            }
        }
    }

    /// <summary>
    /// AMC line record sharing the CustAMCID member with CustomerAMCDetails, with a line date,
    /// days, hours, rate, amount, invoice and payment data, and remarks.
    /// </summary>
    public class CustomerAMCLines : object
    {
        
        private string RecModeField;
        
        private int CustAMCIDField;
        
        /// <summary>
        /// Non-nullable, while InvoiceDate and PaidDate below are nullable.
        /// </summary>
        private System.DateTime AMCLineDateField;
        
        /// <summary>
        /// Decimal here, and PurHours is decimal too, unlike the header's int PurchaseHours.
        /// </summary>
        private decimal PurDaysField;
        
        private decimal PurHoursField;
        
        private decimal PerDayRateField;
        
        private decimal AmountField;
        
        private string InvoiceNoField;
        
        private System.Nullable<System.DateTime> InvoiceDateField;
        
        private System.Nullable<System.DateTime> PaidDateField;
        
        private string AMCLineRemarksField;
        
        private string LoggedInUserIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecMode
        {
            get
            {
                return this.RecModeField;
            }
            set
            {
                this.RecModeField = value;
            }
        }
        
        /// <summary>
        /// Int, same type as the header's CustAMCID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CustAMCID
        {
            get
            {
                return this.CustAMCIDField;
            }
            set
            {
                this.CustAMCIDField = value;
            }
        }
        
        /// <summary>
        /// Non-nullable: an absent date becomes DateTime.MinValue and a JSON null throws in
        /// Json.NET.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime AMCLineDate
        {
            get
            {
                return this.AMCLineDateField;
            }
            set
            {
                this.AMCLineDateField = value;
            }
        }
        
        /// <summary>
        /// Decimal, allowing fractional days such as 1.5.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PurDays
        {
            get
            {
                return this.PurDaysField;
            }
            set
            {
                this.PurDaysField = value;
            }
        }
        
        /// <summary>
        /// Decimal, allowing fractional hours.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PurHours
        {
            get
            {
                return this.PurHoursField;
            }
            set
            {
                this.PurHoursField = value;
            }
        }
        
        /// <summary>
        /// Decimal rate stored as given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PerDayRate
        {
            get
            {
                return this.PerDayRateField;
            }
            set
            {
                this.PerDayRateField = value;
            }
        }
        
        /// <summary>
        /// Decimal amount; not computed from PurDays and PerDayRate here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Amount
        {
            get
            {
                return this.AmountField;
            }
            set
            {
                this.AmountField = value;
            }
        }
        
        /// <summary>
        /// String, so any invoice number format is kept unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InvoiceNo
        {
            get
            {
                return this.InvoiceNoField;
            }
            set
            {
                this.InvoiceNoField = value;
            }
        }
        
        /// <summary>
        /// Nullable, so a line can have no invoice date.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> InvoiceDate
        {
            get
            {
                return this.InvoiceDateField;
            }
            set
            {
                this.InvoiceDateField = value;
            }
        }
        
        /// <summary>
        /// Nullable, so it stays null until a date is supplied.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> PaidDate
        {
            get
            {
                return this.PaidDateField;
            }
            set
            {
                this.PaidDateField = value;
            }
        }
        
        /// <summary>
        /// Free-text remarks.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AMCLineRemarks
        {
            get
            {
                return this.AMCLineRemarksField;
            }
            set
            {
                this.AMCLineRemarksField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoggedInUserID
        {
            get
            {
                return this.LoggedInUserIDField;
            }
            set
            {
                this.LoggedInUserIDField = value;
            }
        }
    }

    /// <summary>
    /// BREP record holding customer and product IDs, a date, due date, optional paid date, amount
    /// and audit fields.
    /// </summary>
    public class CustomerBREPDetails : object
    {
        
        private string RecModeField;
        
        private int CustBREPIDField;
        
        private string CustomerIDField;
        
        private int ProductIDField;
        
        /// <summary>
        /// Non-nullable, like BREPDueDate; no order between the two is checked.
        /// </summary>
        private System.DateTime BREPDateField;
        
        private System.DateTime BREPDueDateField;
        
        /// <summary>
        /// Nullable, so it can stay empty while the other two dates are required values.
        /// </summary>
        private System.Nullable<System.DateTime> BREPPaidDateField;
        
        /// <summary>
        /// Decimal, so the amount is kept exact in base ten.
        /// </summary>
        private decimal BREPAmountField;
        
        private string CreatedByField;
        
        private System.Nullable<System.DateTime> CreatedDateTimeField;
        
        private string ModifiedByField;
        
        private System.Nullable<System.DateTime> ModifiedDateTimeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecMode
        {
            get
            {
                return this.RecModeField;
            }
            set
            {
                this.RecModeField = value;
            }
        }
        
        /// <summary>
        /// Int ID defaulting to 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CustBREPID
        {
            get
            {
                return this.CustBREPIDField;
            }
            set
            {
                this.CustBREPIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerID
        {
            get
            {
                return this.CustomerIDField;
            }
            set
            {
                this.CustomerIDField = value;
            }
        }
        
        /// <summary>
        /// Int ID; no product object is held.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductID
        {
            get
            {
                return this.ProductIDField;
            }
            set
            {
                this.ProductIDField = value;
            }
        }
        
        /// <summary>
        /// Non-nullable: an absent value reads as DateTime.MinValue.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime BREPDate
        {
            get
            {
                return this.BREPDateField;
            }
            set
            {
                this.BREPDateField = value;
            }
        }
        
        /// <summary>
        /// Non-nullable like BREPDate.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime BREPDueDate
        {
            get
            {
                return this.BREPDueDateField;
            }
            set
            {
                this.BREPDueDateField = value;
            }
        }
        
        /// <summary>
        /// Nullable date; null stays null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> BREPPaidDate
        {
            get
            {
                return this.BREPPaidDateField;
            }
            set
            {
                this.BREPPaidDateField = value;
            }
        }
        
        /// <summary>
        /// Decimal amount, stored as given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal BREPAmount
        {
            get
            {
                return this.BREPAmountField;
            }
            set
            {
                this.BREPAmountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CreatedBy
        {
            get
            {
                return this.CreatedByField;
            }
            set
            {
                this.CreatedByField = value;
            }
        }
        
        /// <summary>
        /// Nullable audit time, like ModifiedDateTime below.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDateTime
        {
            get
            {
                return this.CreatedDateTimeField;
            }
            set
            {
                this.CreatedDateTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModifiedBy
        {
            get
            {
                return this.ModifiedByField;
            }
            set
            {
                this.ModifiedByField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ModifiedDateTime
        {
            get
            {
                return this.ModifiedDateTimeField;
            }
            set
            {
                this.ModifiedDateTimeField = value;
            }
        }
    }

    /// <summary>
    /// Address block nested by EmployeeDetails, twice, and by CustomerDetails, once, carrying its
    /// own AddressID.
    /// </summary>
    public class AddressDetails : object
    {
        
        private int AddressIDField;
        
        private string AddressField;
        
        private string CityField;
        
        /// <summary>
        /// A string, so a value like 012345 keeps its leading zero, which an int would drop.
        /// </summary>
        private string PINField;
        
        /// <summary>
        /// Int, same type as State.StateID; only the number is stored.
        /// </summary>
        private int StateIDField;
        
        private string LandlineNoField;
        
        private string MobileNo1Field;
        
        private string MobileNo2Field;
        
        private string CountryNameField;
        
        private string RegionField;
        
        /// <summary>
        /// Int ID defaulting to 0; not kept in step with the separate AddressID members on
        /// EmployeeDetails.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AddressID
        {
            get
            {
                return this.AddressIDField;
            }
            set
            {
                this.AddressIDField = value;
            }
        }
        
        /// <summary>
        /// Free-text address body.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address
        {
            get
            {
                return this.AddressField;
            }
            set
            {
                this.AddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string City
        {
            get
            {
                return this.CityField;
            }
            set
            {
                this.CityField = value;
            }
        }
        
        /// <summary>
        /// String PIN, so the text stays exactly as entered.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PIN
        {
            get
            {
                return this.PINField;
            }
            set
            {
                this.PINField = value;
            }
        }
        
        /// <summary>
        /// Int, 0 when unset.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StateID
        {
            get
            {
                return this.StateIDField;
            }
            set
            {
                this.StateIDField = value;
            }
        }
        
        /// <summary>
        /// Phone numbers are strings, so leading zeros and plus signs survive.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LandlineNo
        {
            get
            {
                return this.LandlineNoField;
            }
            set
            {
                this.LandlineNoField = value;
            }
        }
        
        /// <summary>
        /// First of two mobile numbers; both are optional strings.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MobileNo1
        {
            get
            {
                return this.MobileNo1Field;
            }
            set
            {
                this.MobileNo1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MobileNo2
        {
            get
            {
                return this.MobileNo2Field;
            }
            set
            {
                this.MobileNo2Field = value;
            }
        }
        
        /// <summary>
        /// Country is free text, while the state is an int ID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CountryName
        {
            get
            {
                return this.CountryNameField;
            }
            set
            {
                this.CountryNameField = value;
            }
        }
        
        /// <summary>
        /// Free text; no link to StateID is checked.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Region
        {
            get
            {
                return this.RegionField;
            }
            set
            {
                this.RegionField = value;
            }
        }
    }

    /// <summary>
    /// ID and name pair; AddressDetails and Settings refer to states only by the int StateID.
    /// </summary>
    public class State : object
    {
        
        private int StateIDField;
        
        private string StateNameField;
        
        /// <summary>
        /// Int ID defaulting to 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StateID
        {
            get
            {
                return this.StateIDField;
            }
            set
            {
                this.StateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StateName
        {
            get
            {
                return this.StateNameField;
            }
            set
            {
                this.StateNameField = value;
            }
        }
    }

    /// <summary>
    /// ID and name pair; Member.RoleID uses the same int type.
    /// </summary>
    public class Role : object
    {
        
        private int RoleIDField;
        
        private string RoleNameField;
        
        /// <summary>
        /// Int ID defaulting to 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RoleID
        {
            get
            {
                return this.RoleIDField;
            }
            set
            {
                this.RoleIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RoleName
        {
            get
            {
                return this.RoleNameField;
            }
            set
            {
                this.RoleNameField = value;
            }
        }
    }

    /// <summary>
    /// Settings record grouping ticket, timesheet and leave limits, AMC and BREP day counts, mail
    /// server settings, company contact details, leave rates and comp-off thresholds. None is
    /// validated or defaulted here, so unset ints are 0 and PeriodLockDate is DateTime.MinValue.
    /// </summary>
    public class Settings : object
    {
        
        private int SettingsIDField;
        
        private int AllowTicketReopenAfterDaysField;
        
        private int MinTSCommentsCharsField;
        
        private int PermamentClosedTicketAfterDaysField;
        
        private int WorkingHoursPerDayField;
        
        private int BREPDaysField;
        
        private int AMCDaysField;
        
        private string MailAuthUserField;
        
        private string MailAuthPassField;
        
        private string MailServerField;
        
        /// <summary>
        /// A string, so any numeric use of a port such as 587 needs parsing first.
        /// </summary>
        private string MailPortField;
        
        /// <summary>
        /// Int flag rather than bool.
        /// </summary>
        private int MailEnableSSLField;
        
        private string LoggedInUserIDField;
        
        private string CompanyNameField;
        
        private string AddressField;
        
        private string CityField;
        
        /// <summary>
        /// String like AddressDetails.PIN, so leading zeros are kept.
        /// </summary>
        private string PinField;
        
        private int StateIDField;
        
        private string LandlineNoField;
        
        private string Mobile1Field;
        
        private string Mobile2Field;
        
        private string SupportEmailField;
        
        private string WebsiteField;
        
        /// <summary>
        /// Kept as one string; no parsing happens here.
        /// </summary>
        private string Allow20TicketIDsField;
        
        /// <summary>
        /// Decimal, so fractional monthly values such as 1.5 are exact; SLPerMonth is the same.
        /// </summary>
        private decimal CLPerMonthField;
        
        private decimal SLPerMonthField;
        
        private int AllowTimesheetForDaysField;
        
        private int AllowODForDaysField;
        
        private int AllowLeaveRequestForDaysField;
        
        /// <summary>
        /// Non-nullable: unset reads as DateTime.MinValue.
        /// </summary>
        private System.DateTime PeriodLockDateField;
        
        /// <summary>
        /// Int hour thresholds, so fractional hours cannot be stored; the full comp-off threshold
        /// has the same type.
        /// </summary>
        private int MinHoursForHalfCompOffField;
        
        private int MinHoursForFullCompOffField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SettingsID
        {
            get
            {
                return this.SettingsIDField;
            }
            set
            {
                this.SettingsIDField = value;
            }
        }
        
        /// <summary>
        /// Int day count; any integer, including 0 or negatives, is accepted.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AllowTicketReopenAfterDays
        {
            get
            {
                return this.AllowTicketReopenAfterDaysField;
            }
            set
            {
                this.AllowTicketReopenAfterDaysField = value;
            }
        }
        
        /// <summary>
        /// Int count; no range check here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MinTSCommentsChars
        {
            get
            {
                return this.MinTSCommentsCharsField;
            }
            set
            {
                this.MinTSCommentsCharsField = value;
            }
        }
        
        /// <summary>
        /// Int day count, stored as given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PermamentClosedTicketAfterDays
        {
            get
            {
                return this.PermamentClosedTicketAfterDaysField;
            }
            set
            {
                this.PermamentClosedTicketAfterDaysField = value;
            }
        }
        
        /// <summary>
        /// Int, so whole hours only.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WorkingHoursPerDay
        {
            get
            {
                return this.WorkingHoursPerDayField;
            }
            set
            {
                this.WorkingHoursPerDayField = value;
            }
        }
        
        /// <summary>
        /// Int day count, like AMCDays.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BREPDays
        {
            get
            {
                return this.BREPDaysField;
            }
            set
            {
                this.BREPDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AMCDays
        {
            get
            {
                return this.AMCDaysField;
            }
            set
            {
                this.AMCDaysField = value;
            }
        }
        
        /// <summary>
        /// Plain string with a public setter.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MailAuthUser
        {
            get
            {
                return this.MailAuthUserField;
            }
            set
            {
                this.MailAuthUserField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MailAuthPass
        {
            get
            {
                return this.MailAuthPassField;
            }
            set
            {
                this.MailAuthPassField = value;
            }
        }
        
        /// <summary>
        /// Free text host name; no format check.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MailServer
        {
            get
            {
                return this.MailServerField;
            }
            set
            {
                this.MailServerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MailPort
        {
            get
            {
                return this.MailPortField;
            }
            set
            {
                this.MailPortField = value;
            }
        }
        
        /// <summary>
        /// Int, so any nonzero-or-zero meaning is up to the reader.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MailEnableSSL
        {
            get
            {
                return this.MailEnableSSLField;
            }
            set
            {
                this.MailEnableSSLField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoggedInUserID
        {
            get
            {
                return this.LoggedInUserIDField;
            }
            set
            {
                this.LoggedInUserIDField = value;
            }
        }
        
        /// <summary>
        /// Company contact fields mirror AddressDetails but use different names, such as Pin versus
        /// PIN and Mobile1 versus MobileNo1.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CompanyName
        {
            get
            {
                return this.CompanyNameField;
            }
            set
            {
                this.CompanyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address
        {
            get
            {
                return this.AddressField;
            }
            set
            {
                this.AddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string City
        {
            get
            {
                return this.CityField;
            }
            set
            {
                this.CityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Pin
        {
            get
            {
                return this.PinField;
            }
            set
            {
                this.PinField = value;
            }
        }
        
        /// <summary>
        /// Int, same type as State.StateID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StateID
        {
            get
            {
                return this.StateIDField;
            }
            set
            {
                this.StateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LandlineNo
        {
            get
            {
                return this.LandlineNoField;
            }
            set
            {
                this.LandlineNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Mobile1
        {
            get
            {
                return this.Mobile1Field;
            }
            set
            {
                this.Mobile1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Mobile2
        {
            get
            {
                return this.Mobile2Field;
            }
            set
            {
                this.Mobile2Field = value;
            }
        }
        
        /// <summary>
        /// Free text; no address format check.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SupportEmail
        {
            get
            {
                return this.SupportEmailField;
            }
            set
            {
                this.SupportEmailField = value;
            }
        }
        
        /// <summary>
        /// Free text.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Website
        {
            get
            {
                return this.WebsiteField;
            }
            set
            {
                this.WebsiteField = value;
            }
        }
        
        /// <summary>
        /// Single string, stored unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Allow20TicketIDs
        {
            get
            {
                return this.Allow20TicketIDsField;
            }
            set
            {
                this.Allow20TicketIDsField = value;
            }
        }
        
        /// <summary>
        /// Decimal with exact base-ten values.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal CLPerMonth
        {
            get
            {
                return this.CLPerMonthField;
            }
            set
            {
                this.CLPerMonthField = value;
            }
        }
        
        /// <summary>
        /// Decimal like CLPerMonth.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SLPerMonth
        {
            get
            {
                return this.SLPerMonthField;
            }
            set
            {
                this.SLPerMonthField = value;
            }
        }
        
        /// <summary>
        /// Int day limit, like AllowODForDays and AllowLeaveRequestForDays.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AllowTimesheetForDays
        {
            get
            {
                return this.AllowTimesheetForDaysField;
            }
            set
            {
                this.AllowTimesheetForDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AllowODForDays
        {
            get
            {
                return this.AllowODForDaysField;
            }
            set
            {
                this.AllowODForDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AllowLeaveRequestForDays
        {
            get
            {
                return this.AllowLeaveRequestForDaysField;
            }
            set
            {
                this.AllowLeaveRequestForDaysField = value;
            }
        }
        
        /// <summary>
        /// Non-nullable: a JSON null makes Json.NET deserialization throw, and an omitted value
        /// reads as DateTime.MinValue.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime PeriodLockDate
        {
            get
            {
                return this.PeriodLockDateField;
            }
            set
            {
                this.PeriodLockDateField = value;
            }
        }
        
        /// <summary>
        /// Int hours; no check that it stays below MinHoursForFullCompOff.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MinHoursForHalfCompOff
        {
            get
            {
                return this.MinHoursForHalfCompOffField;
            }
            set
            {
                this.MinHoursForHalfCompOffField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MinHoursForFullCompOff
        {
            get
            {
                return this.MinHoursForFullCompOffField;
            }
            set
            {
                this.MinHoursForFullCompOffField = value;
            }
        }
    }

    /// <summary>
    /// Grade record holding an int ID, a grade string, a description and two decimal percentages.
    /// </summary>
    public class Grades : object
    {
        
        private string RecModeField;
        
        private int GradeIDField;
        
        private string GradeField;
        
        private string DescriptionField;
        
        /// <summary>
        /// Decimal, so a value such as 7.5 is exact; nothing here fixes whether it is a fraction or
        /// a percent.
        /// </summary>
        private decimal ImplementationIncPercField;
        
        private decimal SupportIncPercField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecMode
        {
            get
            {
                return this.RecModeField;
            }
            set
            {
                this.RecModeField = value;
            }
        }
        
        /// <summary>
        /// Int ID, same type as EmployeeGrading.GradeID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GradeID
        {
            get
            {
                return this.GradeIDField;
            }
            set
            {
                this.GradeIDField = value;
            }
        }
        
        /// <summary>
        /// Free-text grade label, separate from the int GradeID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Grade
        {
            get
            {
                return this.GradeField;
            }
            set
            {
                this.GradeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description
        {
            get
            {
                return this.DescriptionField;
            }
            set
            {
                this.DescriptionField = value;
            }
        }
        
        /// <summary>
        /// Decimal percentage stored as given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ImplementationIncPerc
        {
            get
            {
                return this.ImplementationIncPercField;
            }
            set
            {
                this.ImplementationIncPercField = value;
            }
        }
        
        /// <summary>
        /// Decimal, like ImplementationIncPerc.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SupportIncPerc
        {
            get
            {
                return this.SupportIncPercField;
            }
            set
            {
                this.SupportIncPercField = value;
            }
        }
    }

    /// <summary>
    /// Grading record holding an EmployeeID string, an int GradeID, a start and end date, the
    /// acting user and an optional OldStartDate.
    /// </summary>
    public class EmployeeGrading : object
    {
        
        private string RecModeField;
        
        private string EmployeeIDField;
        
        private int GradeIDField;
        
        /// <summary>
        /// Non-nullable like EndDate: both default to DateTime.MinValue, and no order between them
        /// is checked.
        /// </summary>
        private System.DateTime StartDateField;
        
        private System.DateTime EndDateField;
        
        private string LoggedInUserIDField;
        
        /// <summary>
        /// Nullable, unlike StartDate, so a record can leave it empty.
        /// </summary>
        private System.Nullable<System.DateTime> OldStartDateField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecMode
        {
            get
            {
                return this.RecModeField;
            }
            set
            {
                this.RecModeField = value;
            }
        }
        
        /// <summary>
        /// String, same type as EmployeeDetails.EmployeeID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmployeeID
        {
            get
            {
                return this.EmployeeIDField;
            }
            set
            {
                this.EmployeeIDField = value;
            }
        }
        
        /// <summary>
        /// Int, same type as Grades.GradeID.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GradeID
        {
            get
            {
                return this.GradeIDField;
            }
            set
            {
                this.GradeIDField = value;
            }
        }
        
        /// <summary>
        /// Non-nullable; a JSON null fails deserialization.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StartDate
        {
            get
            {
                return this.StartDateField;
            }
            set
            {
                this.StartDateField = value;
            }
        }
        
        /// <summary>
        /// Non-nullable like StartDate.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime EndDate
        {
            get
            {
                return this.EndDateField;
            }
            set
            {
                this.EndDateField = value;
            }
        }
        
        /// <summary>
        /// String user ID with a public setter.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoggedInUserID
        {
            get
            {
                return this.LoggedInUserIDField;
            }
            set
            {
                this.LoggedInUserIDField = value;
            }
        }
        
        /// <summary>
        /// Nullable date that stays null when absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> OldStartDate
        {
            get
            {
                return this.OldStartDateField;
            }
            set
            {
                this.OldStartDateField = value;
            }
        }
    }
}
