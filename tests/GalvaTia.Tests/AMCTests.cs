/*
 * Drives the MemberData service's AMC contract, AMC line and BREP operations over HTTP through
 * Api.Post, and checks which customers and projects are offered for generating timesheets. Each
 * test builds its own customers and projects with the CustomerProjectTests helpers, so unique IDs
 * keep runs apart in a shared database. NewAMC is the common way to make a contract and is called
 * from other test classes too. Results are checked through Status, single row values, or a whole
 * column read with Column.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace GalvaTia.Tests;

public class AMCTests
{
    /// <summary>Saves an AMC contract on the project; returns its ID.</summary>
    public static async Task<int> NewAMC(string customerID, string projectID, int isActive = 1)
    {
        // RecMode "I" with CustAMCID 0 inserts, and the contract runs for the whole of 2026;
        // isActive 0 makes a contract that lists of active contracts must leave out.
        var saved = await Api.Post("MemberData", "SaveCustomerAMC", new
        {
            RecMode = "I", CustAMCID = 0, CustomerID = customerID, ProjectID = projectID, AMCStartDate = "01/01/2026",
            AMCEndDate = "31/12/2026", WorkingHoursPerDay = 8, CreatedBy = "admin", IsActive = isActive, AMCType = 1,
        });
        Assert.Equal(0, saved.Status);
        // The new ID comes back in the first row; an empty reply throws here rather than returning
        // a wrong ID.
        return (int)saved.Rows[0]!["CustAMCID"]!;
    }

    /// <summary>
    /// ToString turns numeric cells into text, so integer IDs can be compared as strings; a missing
    /// column gives null.
    /// </summary>
    static IEnumerable<string?> Column(Reply r, string name) => r.Rows.Select(row => row![name]?.ToString());

    [Fact]
    public async Task Contracts_SaveUpdateListActivateDelete()
    {
        string customer = await CustomerProjectTests.NewCustomer();
        string project = await CustomerProjectTests.NewProject(customer);
        // Both start inactive, so the later activation of b can be seen to turn IsActive from 0 to
        // 1.
        int a = await NewAMC(customer, project, isActive: 0), b = await NewAMC(customer, project, isActive: 0);

        // the dates left out arrive as 0001-01-01 and keep what was saved
        Assert.Equal(0, (await Api.Post("MemberData", "SaveCustomerAMC", new { RecMode = "U", CustAMCID = a, CustomerID = customer, ProjectID = project, WorkingHoursPerDay = 9, CreatedBy = "admin", AMCType = 2 })).Status);
        var one = Assert.Single((await Api.Post("MemberData", "GetCustomerAMC", new { CustAMCID = a })).Rows)!;
        // Dates are sent as dd/MM/yyyy but come back as dd-MM-yyyy HH:mm:ss text.
        Assert.Equal((9, 2, "01-01-2026 00:00:00"), ((int)one["WorkingHoursPerDay"]!, (int)one["AMCType"]!, (string?)one["AMCStartDate"]));
        // Listing by customer is expected to return exactly a then b, in insert order.
        Assert.Equal(new[] { a, b }.Select(i => i.ToString()), Column(await Api.Post("MemberData", "GetCustomerAMC", new { CustomerID = customer }), "CustAMCID"));

        // A 300-character CustomerID is expected to fail with Status -1 and a reason rather than
        // be cut short.
        Api.Failed(await Api.Post("MemberData", "SaveCustomerAMC", new { RecMode = "I", CustAMCID = 0, CustomerID = Api.TooLong, ProjectID = project, AMCStartDate = "01/01/2026", CreatedBy = "admin" }));
        // The activation reply is not checked; its effect is read back on the next line.
        await Api.Post("MemberData", "ActivateCustomerAMC", new { CustAMCID = b });
        Assert.Equal(1, (int)(await Api.Post("MemberData", "GetCustomerAMC", new { CustAMCID = b })).Rows[0]!["IsActive"]!);

        await Api.Post("MemberData", "DeleteCustomerAMC", new { CustAMCID = a });
        Assert.Empty((await Api.Post("MemberData", "GetCustomerAMC", new { CustAMCID = a })).Rows);
    }

    [Fact]
    public async Task Lines_SaveListOfTwoListDelete()
    {
        string customer = await CustomerProjectTests.NewCustomer();
        int amc = await NewAMC(customer, await CustomerProjectTests.NewProject(customer));
        // An array body saves both lines in one call; neither line carries an ID, since a line is
        // keyed by contract and date.
        var saved = await Api.Post("MemberData", "SaveAMCLine", new[]
        {
            new { RecMode = "I", CustAMCID = amc, AMCLineDate = "01/01/2026", PurDays = 10m, PurHours = 80m, PerDayRate = 100m, Amount = 1000m, InvoiceNo = "INV1" },
            new { RecMode = "I", CustAMCID = amc, AMCLineDate = "01/07/2026", PurDays = 5m, PurHours = 40m, PerDayRate = 100m, Amount = 500m, InvoiceNo = "INV2" },
        });
        // Count is expected as "1,1", one comma-separated entry per saved line.
        Assert.Equal((0, "1,1"), (saved.Status, (string?)saved.Rows[0]!["Count"]));
        Assert.Equal(new[] { "INV1", "INV2" }, Column(await Api.Post("MemberData", "GetCustomerAMCLines", new { CustAMCID = amc }), "InvoiceNo"));
        // PurchaseHours on the contract is the sum of its lines' PurHours: 80 + 40 = 120.
        Assert.Equal(120, (int)(await Api.Post("MemberData", "GetCustomerAMC", new { CustAMCID = amc })).Rows[0]!["PurchaseHours"]!);

        // A line is deleted by its contract and its AMCLineDate, with no line ID.
        await Api.Post("MemberData", "DeleteAMCLine", new { CustAMCID = amc, AMCLineDate = "01/01/2026" });
        Assert.Equal(new[] { "INV2" }, Column(await Api.Post("MemberData", "GetCustomerAMCLines", new { CustAMCID = amc }), "InvoiceNo"));
    }

    [Fact]
    public async Task Brep_SaveUpdateListDelete()
    {
        string customer = await CustomerProjectTests.NewCustomer();
        var ids = new List<int>();
        foreach (var amount in new[] { 1000m, 2000m })
            ids.Add((int)(await Api.Post("MemberData", "SaveCustomerBREP", new { RecMode = "I", CustBREPID = 0, CustomerID = customer, BREPDate = "01/04/2026", BREPDueDate = "30/04/2026", BREPAmount = amount, CreatedBy = "admin" })).Rows[0]!["CustBREPID"]!);
        // Updating the first BREP changes its amount to 1500 and adds a paid date.
        Assert.Equal(0, (await Api.Post("MemberData", "SaveCustomerBREP", new { RecMode = "U", CustBREPID = ids[0], CustomerID = customer, BREPDate = "01/04/2026", BREPDueDate = "30/04/2026", BREPPaidDate = "15/04/2026", BREPAmount = 1500m, CreatedBy = "admin" })).Status);

        var list = await Api.Post("MemberData", "GetCustomerBREP", new { CustomerID = customer });
        // Amounts come back as text with two decimals, in insert order, showing the update held.
        Assert.Equal(new[] { "1500.00", "2000.00" }, Column(list, "BREPAmount"));
        Assert.Equal("15-04-2026 00:00:00", (string?)list.Rows[0]!["BREPPaidDate"]);

        await Api.Post("MemberData", "DeleteCustomerBREP", new { CustBREPID = ids[1] });
        // Only the first BREP remains after the second is deleted.
        Assert.Single((await Api.Post("MemberData", "GetCustomerBREP", new { CustomerID = customer })).Rows);
    }

    [Fact]
    public async Task GenTimesheetLists_HoldOnlyActiveContracts()
    {
        // withActive gets two active contracts and one inactive; withInactive has only an inactive
        // one.
        string withActive = await CustomerProjectTests.NewCustomer(), withInactive = await CustomerProjectTests.NewCustomer();
        string p1 = await CustomerProjectTests.NewProject(withActive), p2 = await CustomerProjectTests.NewProject(withActive);
        string p3 = await CustomerProjectTests.NewProject(withActive);
        await NewAMC(withActive, p1);
        await NewAMC(withActive, p2);
        await NewAMC(withActive, p3, isActive: 0);
        await NewAMC(withInactive, await CustomerProjectTests.NewProject(withInactive), isActive: 0);

        // The list spans all customers, including other runs' data, so only membership is checked.
        var customers = Column(await Api.Post("MemberData", "GetCustomerListForGenTimesheets", new { }), "CustomerID").ToList();
        Assert.Contains(withActive, customers);
        Assert.DoesNotContain(withInactive, customers);
        // Both sides are sorted so row order does not matter; p3 must be absent because its only
        // contract is inactive.
        Assert.Equal(new[] { p1, p2 }.Order(), Column(await Api.Post("MemberData", "GetProjectListForGenTimesheets", new { CustomerID = withActive }), "ProjectID").Order());
    }
}
