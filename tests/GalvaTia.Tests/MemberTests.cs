/*
 * Exercises the MemberData operations end to end through Api.Post: login, password reset, users
 * and roles, lookups, employees, photos, settings and grades. Most tests start from
 * NewEmployeeUser, which saves an employee and then a user linked to it, because login, profile
 * and grading calls all need that pair. A response Status of 0 is what these tests treat as
 * success, and a non-zero Status is a refusal. Calls given Api.TooLong are passed to Api.Failed.
 * TicketTests reuses NewEmployeeUser and AppSettings.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace GalvaTia.Tests;

public class MemberTests
{
    /// <summary>Saves a new employee (with both addresses, as SaveEmployee needs) and a user linked to it.</summary>
    public static async Task<(string EmployeeID, string UserID)> NewEmployeeUser(int roleID = 4, int isApprovalUser = 0)
    {
        // The employee ID is also appended to FirstName, so UsersAndRoles can predict the user's
        // UserName as "First" + employee ID + " Last".
        string emp = Api.Unique("E"), user = Api.Unique("u");
        Assert.Equal(0, (await Api.Post("MemberData", "SaveEmployee", new
        {
            RecMode = "I", EmployeeID = emp, FirstName = "First" + emp, LastName = "Last", IsActive = 1, IsApprovalUser = isApprovalUser,
            CAddress = new { Address = "1 Road", City = "Pune", StateID = 1 }, PAddress = new { Address = "2 Lane", City = "Goa", StateID = 2 },
        })).Status);
        // The user can only be linked once the employee exists, which is why the employee is saved
        // first; CustomerDetails stays empty because this user belongs to an employee and not to a
        // customer contact.
        Assert.Equal(0, (await Api.Post("MemberData", "SaveUser", new
        {
            RecMode = "I", UserID = user, UserPwd = "pw", RoleID = roleID, IsActive = 1,
            EmpDetails = new { EmployeeID = emp }, CustomerDetails = new { },
        })).Status);
        return (emp, user);
    }

    /// <summary>The application settings every test that saves them uses (leave generation and comp-off read them).</summary>
    public static readonly object AppSettings = new { WorkingHoursPerDay = 8, CLPerMonth = 1.5m, SLPerMonth = 0.5m, MinHoursForHalfCompOff = 4, MinHoursForFullCompOff = 8, AMCDays = 30, BREPDays = 30 };

    [Fact]
    public async Task Login_KnownUserGetsItsRow_WrongPasswordAndInactiveUserAreRefused()
    {
        // The admin account is expected to exist before any test runs, and the login row carries
        // the role name as well as the user fields.
        var admin = await Api.Post("MemberData", "DoLogin", new { UserID = "admin", UserPwd = "admin" });
        Assert.Equal(0, admin.Status);
        Assert.Equal("Administrator", (string?)Assert.Single(admin.Rows)!["RoleName"]);

        var (emp, user) = await NewEmployeeUser();
        var login = await Api.Post("MemberData", "DoLogin", new { UserID = user, UserPwd = "pw" });
        // A successful login returns the employee the user is linked to, which proves the
        // EmpDetails link saved by NewEmployeeUser.
        Assert.Equal((0, emp), (login.Status, (string?)login.Rows[0]!["EmployeeID"]));
        Assert.NotEqual(0, (await Api.Post("MemberData", "DoLogin", new { UserID = user, UserPwd = "wrong" })).Status);

        // The update omits UserPwd and only sets IsActive to 0, so the next login uses the
        // still-valid password and is refused for being inactive rather than for a bad password.
        await Api.Post("MemberData", "SaveUser", new { RecMode = "U", UserID = user, RoleID = 4, IsActive = 0, EmpDetails = new { EmployeeID = emp }, CustomerDetails = new { } });
        var inactive = await Api.Post("MemberData", "DoLogin", new { UserID = user, UserPwd = "pw" });
        Assert.NotEqual(0, inactive.Status);
        Assert.Contains("not active", inactive.ErrMsg);
    }

    [Fact]
    public async Task PasswordReset_UidWorksOnceAndSetsTheNewPassword()
    {
        var (_, user) = await NewEmployeeUser();
        var generated = await Api.Post("MemberData", "GenerateForgotPassword", new { UserID = user });
        Assert.Equal(0, generated.Status);
        // The reset UID is read straight from the Users table, and the next line checks that
        // GenerateForgotPassword did not echo it back in its response data.
        var uid = (string)(await Api.DbScalar("SELECT ResetPwdUID FROM Users WHERE UserID = @u", ("@u", user)))!;
        Assert.DoesNotContain(uid, generated.Data?.ToJsonString() ?? "");

        Assert.NotEqual(0, (await Api.Post("MemberData", "CheckAllowResetLink", new { UserID = user, ResetPwdUID = "wrong" })).Status);
        // The wrong UID is refused and the stored one accepted. After ChangePassword consumes it,
        // the same UID must be refused by both CheckAllowResetLink and ChangePassword.
        Assert.Equal(0, (await Api.Post("MemberData", "CheckAllowResetLink", new { UserID = user, ResetPwdUID = uid })).Status);
        Assert.Equal(0, (await Api.Post("MemberData", "ChangePassword", new { UserID = user, ResetPwdUID = uid, UserPwd = "fresh" })).Status);

        Assert.Equal(0, (await Api.Post("MemberData", "DoLogin", new { UserID = user, UserPwd = "fresh" })).Status);
        Assert.NotEqual(0, (await Api.Post("MemberData", "DoLogin", new { UserID = user, UserPwd = "pw" })).Status);
        Assert.NotEqual(0, (await Api.Post("MemberData", "CheckAllowResetLink", new { UserID = user, ResetPwdUID = uid })).Status);
        Assert.NotEqual(0, (await Api.Post("MemberData", "ChangePassword", new { UserID = user, ResetPwdUID = uid, UserPwd = "again" })).Status);
    }

    [Fact]
    public async Task UsersAndRoles_CreateListUpdateProfileDelete()
    {
        var roles = await Api.Post("MemberData", "GetRoles", new { RoleID = 0 });
        Assert.True(roles.Rows.Count >= 2);
        var (empA, userA) = await NewEmployeeUser();
        var (empB, userB) = await NewEmployeeUser();

        var all = await Api.Post("MemberData", "GetUsers", new { });
        Assert.Contains(all.Rows, r => (string?)r!["UserID"] == userA);
        Assert.Contains(all.Rows, r => (string?)r!["UserID"] == userB);

        // This promotes userA from role 4 to role 3, which the single-user lookup below then reads
        // back.
        Assert.Equal(0, (await Api.Post("MemberData", "SaveUser", new { RecMode = "U", UserID = userA, RoleID = 3, IsActive = 1, EmpDetails = new { EmployeeID = empA }, CustomerDetails = new { } })).Status);
        Api.Failed(await Api.Post("MemberData", "SaveUser", new { RecMode = "I", UserID = Api.TooLong, UserPwd = "pw", RoleID = 4, IsActive = 1, EmpDetails = new { }, CustomerDetails = new { } }));
        var one = Assert.Single((await Api.Post("MemberData", "GetUsers", new { UserID = userA })).Rows)!;
        Assert.Equal((3, "First" + empA + " Last"), ((int)one["RoleID"]!, (string?)one["UserName"]));
        // The profile is looked up by LoggedInUserID and returns the linked employee.
        var profile = Assert.Single((await Api.Post("MemberData", "GetUserProfile", new { LoggedInUserID = userB })).Rows)!;
        Assert.Equal(empB, (string?)profile["EmployeeID"]);

        await Api.Post("MemberData", "DeleteUser", new { UserID = userB });
        Api.Failed(await Api.Post("MemberData", "DeleteUser", new { UserID = Api.TooLong }));
        // After DeleteUser, filtering GetUsers by that ID yields no rows.
        Assert.Empty((await Api.Post("MemberData", "GetUsers", new { UserID = userB })).Rows);
    }

    [Fact]
    public async Task StatesAndCountries_ZeroMeansAll()
    {
        // A StateID of 0 returns every state. Passing one real ID narrows the result to a single
        // row.
        var states = await Api.Post("MemberData", "GetStates", new { StateID = 0 });
        Assert.True(states.Rows.Count > 1);
        var first = (int)states.Rows[0]!["StateID"]!;
        Assert.Single((await Api.Post("MemberData", "GetStates", new { StateID = first })).Rows);

        var countries = await Api.Post("MemberData", "GetCountries", new { StateID = 0 });
        Assert.True(countries.Rows.Count > 1);
        // The first country's ID, sent in the StateID field, narrows GetCountries to one row.
        Assert.Single((await Api.Post("MemberData", "GetCountries", new { StateID = (int)countries.Rows[0]!["CountryID"]! })).Rows);
    }

    [Fact]
    public async Task Employees_SaveUpdateListUnmappedDelete()
    {
        // This employee has a user and IsApprovalUser 1, so it is expected among approvers and
        // absent from the unmapped list, the opposite of the bare employee saved below.
        var (mapped, _) = await NewEmployeeUser(isApprovalUser: 1);
        string emp = Api.Unique("E");
        var address = new { Address = "3 Street", City = "Mumbai", StateID = 1, MobileNo1 = "98" };
        var created = await Api.Post("MemberData", "SaveEmployee", new
        {
            RecMode = "I", EmployeeID = emp, FirstName = "Ravi", LastName = "Shah", BirthDate = "15/08/1991", IsActive = 1,
            PrevDesignation = "Analyst", CAddress = address, PAddress = address,
        });
        Assert.Equal(0, created.Status);
        // A FirstName of Api.TooLong makes this insert fail.
        Api.Failed(await Api.Post("MemberData", "SaveEmployee", new { RecMode = "I", EmployeeID = Api.Unique("E"), FirstName = Api.TooLong, CAddress = address, PAddress = address }));
        // The update passes back the AddressID and PAddressID returned by the insert so the
        // existing address rows are changed. The current address stays the same and only the
        // permanent one gets a new city.
        Assert.Equal(0, (await Api.Post("MemberData", "SaveEmployee", new
        {
            RecMode = "U", EmployeeID = emp, FirstName = "Ravi", LastName = "Shah", Designation = "Lead", IsActive = 1, PrevDesignation = "Analyst",
            AddressID = (int)created.Rows[0]!["AddressID"]!, PAddressID = (int)created.Rows[0]!["PAddressID"]!,
            CAddress = address, PAddress = new { Address = "4 Hill", City = "Nashik", StateID = 1 },
        })).Status);

        var row = Assert.Single((await Api.Post("MemberData", "GetEmployees", new { EmployeeID = emp })).Rows)!;
        Assert.Equal(("Lead", "Analyst", "3 Street", "Nashik"), ((string?)row["Designation"], (string?)row["PrevDesignation"], (string?)row["Address"], (string?)row["PCity"]));
        var all = await Api.Post("MemberData", "GetEmployees", new { });
        Assert.Contains(all.Rows, r => (string?)r!["EmployeeID"] == mapped);

        // The employee saved without a user counts as unmapped; the employee with a linked user
        // does not.
        var unmapped = await Api.Post("MemberData", "GetUnMappedEmployees", new { });
        Assert.Contains(unmapped.Rows, r => (string?)r!["EmployeeID"] == emp);
        Assert.DoesNotContain(unmapped.Rows, r => (string?)r!["EmployeeID"] == mapped);
        // A TicketID of 0 still returns assignable employees, including one with no user.
        Assert.Contains((await Api.Post("MemberData", "GetEmployeesForTicketAssign", new { TicketID = 0 })).Rows, r => (string?)r!["EmployeeID"] == emp);
        var approvers = await Api.Post("MemberData", "GetEmployeesForExpApprovalConfig", new { });
        Assert.Contains(approvers.Rows, r => (string?)r!["EmployeeID"] == mapped);
        Assert.DoesNotContain(approvers.Rows, r => (string?)r!["EmployeeID"] == emp);

        await Api.Post("MemberData", "DeleteEmployee", new { EmployeeID = emp });
        Assert.Empty((await Api.Post("MemberData", "GetEmployees", new { EmployeeID = emp })).Rows);
    }

    [Fact]
    public async Task EmployeePhoto_ComesBackEqual()
    {
        var (emp, _) = await NewEmployeeUser();
        // Casting to byte keeps the low 8 bits, so i = 40 gives 280, stored as 24. Every byte
        // value shows up in the 3000-byte payload.
        var bytes = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
        Assert.Equal(0, (await Api.Post("MemberData", "SaveEmpPhoto", new { EmployeeID = emp, PhotoFileName = "face.JPG", Photo = Convert.ToBase64String(bytes) })).Status);
        var row = Assert.Single((await Api.Post("MemberData", "GetEmpPhoto", new { EmployeeID = emp })).Rows)!;
        Assert.Equal(bytes, Convert.FromBase64String((string)row["Photo"]!));
        // The upper-case .JPG extension still maps to the JPEG content type, so the extension
        // match ignores case.
        Assert.Equal("image/jpeg", (string?)row["PhotoContentType"]);
        Api.Failed(await Api.Post("MemberData", "SaveEmpPhoto", new { EmployeeID = emp, PhotoFileName = "face.jpg", Photo = "not base64!" }));
    }

    [Fact]
    public async Task Settings_EachSaveChangesItsPart()
    {
        // The three saves each write a different part of one settings row, which GetSettings
        // returns together.
        Assert.Equal(0, (await Api.Post("MemberData", "SaveSettings", new { MailServer = "mail.local", MailPort = "25", MailEnableSSL = 1, CompanyName = "Acme", StateID = 1, Mobile1 = "99" })).Status);
        Assert.Equal(0, (await Api.Post("MemberData", "SaveApplicationSettings", AppSettings)).Status);
        Assert.Equal(0, (await Api.Post("MemberData", "SavePeriodLockSettings", new { AllowTimesheetForDays = 3, AllowLeaveRequestForDays = 30, PeriodLockDate = "2020-11-30" })).Status);
        // This save fails, and the values read back below still hold what the first SaveSettings
        // stored.
        Api.Failed(await Api.Post("MemberData", "SaveSettings", new { MailServer = Api.TooLong, CompanyName = "Acme" }));

        var s = Assert.Single((await Api.Post("MemberData", "GetSettings", new { })).Rows)!;
        // The lock date saved in year-month-day form comes back as day-month-year with a zero time
        // part.
        Assert.Equal(("mail.local", "Acme", 1.5m, 3, "30-11-2020 00:00:00"),
            ((string?)s["MailServer"], (string?)s["CompanyName"], (decimal)s["CLPerMonth"]!, (int)s["AllowTimesheetForDays"]!, (string?)s["PeriodLockDate"]));
    }

    [Fact]
    public async Task GradesAndEmployeeGrading_SaveListsOfTwoListDelete()
    {
        string g1 = Api.Unique("G"), g2 = Api.Unique("G");
        // GradeID 0 marks each grade as new, and the array body saves both in one call.
        Assert.Equal(0, (await Api.Post("MemberData", "SaveGrades", new[] { new { GradeID = 0, Grade = g1, ImplementationIncPerc = 5m }, new { GradeID = 0, Grade = g2, ImplementationIncPerc = 7m } })).Status);
        var grades = (await Api.Post("MemberData", "GetGrades", new { GradeID = 0 })).Rows;
        // Grade names from Api.Unique identify the two new rows among any grades already stored.
        int id1 = (int)grades.Single(r => (string?)r!["Grade"] == g1)!["GradeID"]!, id2 = (int)grades.Single(r => (string?)r!["Grade"] == g2)!["GradeID"]!;

        var (emp, _) = await NewEmployeeUser();
        var saved = await Api.Post("MemberData", "SaveEmpGrading", new object[]
        {
            new { RecMode = "I", EmployeeID = emp, GradeID = id1, StartDate = "01/01/2024", EndDate = "31/12/2024" },
            new { RecMode = "I", EmployeeID = emp, GradeID = id2, StartDate = "01/01/2025" },
        });
        // Count holds one result per saved row, joined by commas, so two successful inserts give
        // "1,1".
        Assert.Equal((0, "1,1"), (saved.Status, (string?)saved.Rows[0]!["Count"]));
        var gradings = (await Api.Post("MemberData", "GetEmpGrading", new { EmployeeID = emp })).Rows;
        Assert.Equal(new[] { g1, g2 }, gradings.Select(r => (string?)r!["Grade"]));
        // The second grading was saved without EndDate and comes back null.
        Assert.Null(gradings[1]!["EndDate"]);

        // A grading is deleted by employee and start date, so only the first one goes.
        await Api.Post("MemberData", "DeleteEmpGrading", new { EmployeeID = emp, StartDate = "01/01/2024" });
        Assert.Equal(new[] { g2 }, (await Api.Post("MemberData", "GetEmpGrading", new { EmployeeID = emp })).Rows.Select(r => (string?)r!["Grade"]));
        await Api.Post("MemberData", "DeleteGrade", new { GradeID = id1 });
        Assert.Empty((await Api.Post("MemberData", "GetGrades", new { GradeID = id1 })).Rows);
    }
}
