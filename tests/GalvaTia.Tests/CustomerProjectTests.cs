/*
 * Drives the customer, customer contact, project and billing-ratio operations, and the project and
 * customer lists a user may book time against. NewCustomer and NewProject give fresh unique IDs
 * and are shared with the other test classes; NewProject also puts employees on the project's team
 * through billing ratios. That team is what the last test relies on: a user sees only active
 * projects whose team holds its employee. Failures are checked with Api.Failed, which expects
 * Status -1 and a reason.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace GalvaTia.Tests;

public class CustomerProjectTests
{
    public static async Task<string> NewCustomer(string name = "Acme")
    {
        // The C prefix plus six random characters keeps customer IDs unique across runs; the
        // company name includes the ID too.
        string id = Api.Unique("C");
        // The address goes as a nested object in the same request as the customer.
        Assert.Equal(0, (await Api.Post("MemberData", "SaveCustomer", new
        {
            RecMode = "I", CustomerID = id, CompanyName = name + " " + id, IsActive = 1,
            Address = new { Address = "5 Park", City = "Pune", StateID = 1, CountryName = "India" },
        })).Status);
        return id;
    }

    /// <summary>Saves an active project of the customer with the given employees on its team (billing ratios).</summary>
    public static async Task<string> NewProject(string customerID, params string[] team)
    {
        // The project is active and starts on 1 January 2025, before every date the other tests
        // book against.
        string id = Api.Unique("P");
        Assert.Equal(0, (await Api.Post("Projects", "SaveProject", new { RecMode = "I", ProjectID = id, ProjectName = "Project " + id, CustomerID = customerID, IsActive = 1, StartDate = "01/01/2025" })).Status);
        // With no team no ratios are saved; otherwise one ratio row per employee, with both ratios
        // 1, goes in a single array post.
        if (team.Length > 0)
            Assert.Equal(0, (await Api.Post("Projects", "SaveBillingRatios", team.Select(e => new { RecMode = "I", ProjectID = id, EmployeeID = e, StartDate = "01/01/2025", OnSiteRatio = 1m, OffSiteRatio = 1m }))).Status);
        return id;
    }

    /// <summary>
    /// Casts each cell to string rather than calling ToString, so it suits text columns such as IDs
    /// and names.
    /// </summary>
    static IEnumerable<string?> Column(Reply r, string name) => r.Rows.Select(row => (string?)row![name]);

    [Fact]
    public async Task Customers_SaveUpdateListDelete_DuplicateIDRefused()
    {
        string a = await NewCustomer(), b = await NewCustomer();
        // Inserting again with an existing CustomerID is expected to be refused with a message
        // containing "already exists".
        var dup = await Api.Post("MemberData", "SaveCustomer", new { RecMode = "I", CustomerID = a, CompanyName = "Other", Address = new { } });
        Assert.NotEqual(0, dup.Status);
        Assert.Contains("already exists", dup.ErrMsg);
        // A 300-character CustomerID is expected to fail with Status -1.
        Api.Failed(await Api.Post("MemberData", "SaveCustomer", new { RecMode = "I", CustomerID = Api.TooLong, CompanyName = "Long", Address = new { } }));

        // The update replaces the name, GST number and address in one call.
        Assert.Equal(0, (await Api.Post("MemberData", "SaveCustomer", new { RecMode = "U", CustomerID = a, CompanyName = "Renamed", GSTNumber = "27AAA", IsActive = 1, Address = new { Address = "9 Ring", City = "Thane", StateID = 1 } })).Status);
        var one = Assert.Single((await Api.Post("MemberData", "GetCustomers", new { CustomerID = a })).Rows)!;
        // The City from the nested address comes back flat on the customer's row.
        Assert.Equal(("Renamed", "27AAA", "Thane"), ((string?)one["CompanyName"], (string?)one["GSTNumber"], (string?)one["City"]));
        // Without a CustomerID, GetCustomers lists every customer; GetCustomerList on the next
        // line is checked the same way.
        Assert.Contains(b, Column(await Api.Post("MemberData", "GetCustomers", new { }), "CustomerID"));
        Assert.Contains(a, Column(await Api.Post("MemberData", "GetCustomerList", new { }), "CustomerID"));

        await Api.Post("MemberData", "DeleteCustomer", new { CustomerID = b });
        // Deleting with a too-long ID must report failure, not quietly delete nothing.
        Api.Failed(await Api.Post("MemberData", "DeleteCustomer", new { CustomerID = Api.TooLong }));
        Assert.Empty((await Api.Post("MemberData", "GetCustomers", new { CustomerID = b })).Rows);
    }

    [Fact]
    public async Task CustomerContacts_SaveListUnmappedDelete()
    {
        string customer = await NewCustomer();
        var ids = new List<int>();
        foreach (var name in new[] { "Jo", "Sam" })
            ids.Add((int)(await Api.Post("MemberData", "SaveCustomerContact", new { CustomerID = customer, CustomerContactID = 0, FirstName = name, LastName = "Lee" })).Rows[0]!["CustomerContactID"]!);
        Assert.Equal(new[] { "Jo", "Sam" }, Column(await Api.Post("MemberData", "GetCustomerContacts", new { CustomerID = customer }), "FirstName"));

        string user = Api.Unique("c");
        // RoleID 5 with CustomerDetails ties the new user to the first contact; EmpDetails is left
        // empty.
        Assert.Equal(0, (await Api.Post("MemberData", "SaveUser", new { RecMode = "I", UserID = user, UserPwd = "pw", RoleID = 5, IsActive = 1, EmpDetails = new { }, CustomerDetails = new { CustomerContactID = ids[0] } })).Status);
        // The user's CustomerID is expected to be found through the contact it was tied to.
        Assert.Equal(customer, (string?)(await Api.Post("MemberData", "GetUsers", new { UserID = user })).Rows[0]!["CustomerID"]);
        var unmapped = await Api.Post("MemberData", "GetUnMappedCustomerContacts", new { CustomerID = customer });
        // Only the contact with no user, Sam, counts as unmapped.
        Assert.Equal(new[] { ids[1] }, unmapped.Rows.Select(r => (int)r!["CustomerContactID"]!));

        await Api.Post("MemberData", "DeleteCustomerContact", new { CustomerContactID = ids[1] });
        Assert.Equal(new[] { "Jo" }, Column(await Api.Post("MemberData", "GetCustomerContacts", new { CustomerID = customer }), "FirstName"));
    }

    [Fact]
    public async Task Projects_SaveWithAndWithoutDatesUpdateListDelete()
    {
        string customer = await NewCustomer();
        string a = Api.Unique("P"), b = Api.Unique("P");
        // Project a is saved with both dates and an estimate; project b with no dates at all.
        Assert.Equal(0, (await Api.Post("Projects", "SaveProject", new { RecMode = "I", ProjectID = a, ProjectName = "Portal", CustomerID = customer, StartDate = "01/04/2026", EndDate = "31/03/2027", IsActive = 1, EstimatedManDays = 40m })).Status);
        Assert.Equal(0, (await Api.Post("Projects", "SaveProject", new { RecMode = "I", ProjectID = b, ProjectName = "Support", CustomerID = customer, IsActive = 1 })).Status);
        // The update sends a new StartDate and leaves out EndDate.
        Assert.Equal(0, (await Api.Post("Projects", "SaveProject", new { RecMode = "U", ProjectID = a, ProjectName = "Portal v2", CustomerID = customer, StartDate = "01/05/2026", IsActive = 1 })).Status);

        var one = Assert.Single((await Api.Post("Projects", "GetProjects", new { ProjectID = a })).Rows)!;
        // The left-out EndDate is expected back as null, so an update clears dates it does not
        // carry.
        Assert.Equal(("Portal v2", "01-05-2026 00:00:00", null), ((string?)one["ProjectName"], (string?)one["StartDate"], (string?)one["EndDate"]));
        // A project saved without dates returns a null StartDate.
        Assert.Null(Assert.Single((await Api.Post("Projects", "GetProjects", new { ProjectID = b })).Rows)!["StartDate"]);
        Assert.Contains(b, Column(await Api.Post("Projects", "GetProjects", new { }), "ProjectID"));
        // A 300-character ProjectID is expected to fail with Status -1.
        Api.Failed(await Api.Post("Projects", "SaveProject", new { RecMode = "I", ProjectID = Api.TooLong, ProjectName = "Long", CustomerID = customer, IsActive = 1 }));

        await Api.Post("Projects", "DeleteProject", new { ProjectID = b });
        Api.Failed(await Api.Post("Projects", "DeleteProject", new { ProjectID = Api.TooLong }));
        Assert.Empty((await Api.Post("Projects", "GetProjects", new { ProjectID = b })).Rows);
    }

    [Fact]
    public async Task BillingRatios_SaveListOfTwoListDelete()
    {
        var (e1, _) = await MemberTests.NewEmployeeUser();
        var (e2, _) = await MemberTests.NewEmployeeUser();
        string project = await NewProject(await NewCustomer());
        // Both ratios are saved by one array post; a ratio row is keyed by project, employee and
        // start date.
        Assert.Equal(0, (await Api.Post("Projects", "SaveBillingRatios", new[]
        {
            new { RecMode = "I", ProjectID = project, EmployeeID = e1, StartDate = "01/04/2026", OnSiteRatio = 1.5m, OffSiteRatio = 1m },
            new { RecMode = "I", ProjectID = project, EmployeeID = e2, StartDate = "01/04/2026", OnSiteRatio = 2m, OffSiteRatio = 0.5m },
        })).Status);
        var ratios = await Api.Post("Projects", "GetProjectBillingRatios", new { ProjectID = project });
        // Both sides are sorted so row order does not matter.
        Assert.Equal(new[] { e1, e2 }.Order(), Column(ratios, "EmployeeID").Order());
        // Fractional ratios come back as decimals: 1.5 for e1.
        Assert.Equal(1.5m, (decimal)ratios.Rows.Single(r => (string?)r!["EmployeeID"] == e1)!["OnSiteRatio"]!);
        // This batch pairs a valid update with a too-long EmployeeID; the whole call is expected
        // to report failure.
        Api.Failed(await Api.Post("Projects", "SaveBillingRatios", new[]
        {
            new { RecMode = "U", ProjectID = project, EmployeeID = e1, StartDate = "01/04/2026", OnSiteRatio = 1.5m, OffSiteRatio = 1m },
            new { RecMode = "I", ProjectID = project, EmployeeID = Api.TooLong, StartDate = "01/04/2026", OnSiteRatio = 1m, OffSiteRatio = 1m },
        }));

        // A ratio is deleted by project, employee and start date together.
        await Api.Post("Projects", "DeleteBR", new { ProjectID = project, EmployeeID = e2, StartDate = "01/04/2026" });
        Api.Failed(await Api.Post("Projects", "DeleteBR", new { ProjectID = Api.TooLong, EmployeeID = e1, StartDate = "01/04/2026" }));
        // Only e1 remains: e2 was deleted and no row for the too-long ID exists.
        Assert.Equal(new[] { e1 }, Column(await Api.Post("Projects", "GetProjectBillingRatios", new { ProjectID = project }), "EmployeeID"));
    }

    [Fact]
    public async Task UserSeesTheActiveProjectsOfItsTeams_AndTheirCustomers()
    {
        var (emp, user) = await MemberTests.NewEmployeeUser();
        string c1 = await NewCustomer(), c2 = await NewCustomer();
        // The employee is on the teams of p1 and p2 but not notOnTeam, which has no team.
        string p1 = await NewProject(c1, emp), p2 = await NewProject(c2, emp), notOnTeam = await NewProject(c1);
        string inactive = await NewProject(c2, emp);
        // Project inactive keeps the employee on its team but is switched off, so it must drop out
        // of the lists.
        await Api.Post("Projects", "SaveProject", new { RecMode = "U", ProjectID = inactive, ProjectName = "Closed", CustomerID = c2, IsActive = 0 });

        // Only p1 and p2 qualify: notOnTeam lacks the employee and inactive is not active.
        Assert.Equal(new[] { p1, p2 }.Order(), Column(await Api.Post("Projects", "GetProjectsByUserID", new { LoggedInUserID = user }), "ProjectID").Order());
        // A CustomerID narrows the list to that customer's projects.
        Assert.Equal(new[] { p2 }, Column(await Api.Post("Projects", "GetProjectsByUserID", new { LoggedInUserID = user, CustomerID = c2 }), "ProjectID"));
        Assert.Equal(new[] { p1, p2 }.Order(), Column(await Api.Post("Projects", "GetProjectListForTSBookingByUserID", new { LoggedInUserID = user }), "ProjectID").Order());
        // The customers are those of the user's projects, one per customer even though c2 has two
        // of the employee's projects.
        Assert.Equal(new[] { c1, c2 }.Order(), Column(await Api.Post("Projects", "GetCustomerListForTSBookingByUserID", new { LoggedInUserID = user }), "CustomerID").Order());
    }
}
