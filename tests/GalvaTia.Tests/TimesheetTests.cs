/*
 * Tests the timesheet service end to end through the Api helper. Employees book hours against an
 * assigned ticket, and those lines are gathered into a generated customer timesheet. That
 * timesheet moves through save, submit, pending and approval, takes an invoice number and draws
 * down the customer's AMC hours. Booking and BookTwo build the starting data each test shares,
 * while Line, GenSheet and SubmitBody only shape request bodies. Each test creates its own
 * customer, project and user through helpers from the other test classes, and every date is sent
 * as a dd/MM/yyyy string.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace GalvaTia.Tests;

public class TimesheetTests
{
    /// <summary>A customer with a project, its active AMC with 100 hours bought, and a ticket assigned to a new employee user for 8 hours.</summary>
    public static async Task<(string Customer, string Project, int AMC, long Ticket, string User)> Booking()
    {
        var (emp, user) = await MemberTests.NewEmployeeUser();
        string customer = await CustomerProjectTests.NewCustomer();
        string project = await CustomerProjectTests.NewProject(customer, emp);
        int amc = await AMCTests.NewAMC(customer, project);
        // The 100 purchased hours are the AMC balance later checks subtract from: 100 − 9 = 91
        // after approval, and 100 − 7 = 93 in the monthly test.
        await Api.Post("MemberData", "SaveAMCLine", new[] { new { CustAMCID = amc, AMCLineDate = "01/01/2026", PurHours = 100m, PurDays = 12.5m } });
        long ticket = await TicketTests.NewTicket(project);
        // Assigned plus additional hours give the 8-hour booking cap, 6 + 2 = 8, which the first
        // test fills exactly.
        await Api.Post("Tickets", "SaveTicketAssignment", new[] { new { TicketID = ticket, AssignedToUserID = user, AssignedHours = 6m, AdditionalHours = 2m, LoggedInUserID = "admin" } });
        return (customer, project, amc, ticket, user);
    }

    /// <summary>
    /// A zero id inserts a new timesheet line and any other id updates that line. LoggedInUserID is
    /// the employee doing the booking.
    /// </summary>
    static object Line(long ticket, string user, string date, decimal hours, long id = 0) =>
        new { RecMode = id == 0 ? "InsertHours" : "UpdateHours", TimesheetID = id, TicketID = ticket, Date = date, Hours = hours, Description = "Work " + date, Location = 1, TSInternalStatusID = 1, LoggedInUserID = user };

    public static async Task<List<long>> BookTwo(long ticket, string user)
    {
        // Books 3 + 4 = 7 of the 8 assigned hours, leaving 1 hour free.
        var booked = await Api.Post("Timesheets", "BookTimesheets", new[] { Line(ticket, user, "02/03/2026", 3m), Line(ticket, user, "03/03/2026", 4m) });
        // Flag has one entry per submitted line, in request order, as the "1,0" case later shows.
        // "1,1" means both lines were accepted.
        Assert.Equal((0, "1,1"), (booked.Status, (string?)booked.Rows[0]!["Flag"]));
        // Callers treat ids[0] as the 02/03 line and ids[1] as the 03/03 line.
        return (await Api.Post("Timesheets", "GetTimesheetsByUserID", new { TicketID = ticket, LoggedInUserID = user })).Rows.Select(r => (long)r!["TimesheetID"]!).ToList();
    }

    [Fact]
    public async Task Booking_TwoLinesHoursListUpdateDelete_PastAssignedHoursRefused()
    {
        // With ID 0 the lookup returns all three internal statuses.
        Assert.Equal(3, (await Api.Post("Timesheets", "GetTSInternalStatus", new { TSInternalStatusID = 0 })).Rows.Count);
        var (_, _, _, ticket, user) = await Booking();
        var ids = await BookTwo(ticket, user);
        Assert.Equal(2, ids.Count);
        // The 100000-hour line makes the whole batch fail. Neither line takes effect: the next
        // booking still finds 7 hours used.
        Api.Failed(await Api.Post("Timesheets", "BookTimesheets", new[] { Line(ticket, user, "02/03/2026", 3m, ids[0]), Line(ticket, user, "04/03/2026", 100000m) }));

        // 7 + 1 = 8 fits the cap, so the first flag is 1. Then 8 + 2 = 10 exceeds 8, so the second
        // line is refused with an "exceed" message.
        var refused = await Api.Post("Timesheets", "BookTimesheets", new[] { Line(ticket, user, "04/03/2026", 1m), Line(ticket, user, "05/03/2026", 2m) });
        Assert.Equal("1,0", (string?)refused.Rows[0]!["Flag"]);
        Assert.Contains("exceed", (string?)refused.Rows[0]!["Msg"]);
        var hours = Assert.Single((await Api.Post("Timesheets", "GetAssignedHoursForTSBookingByUserID", new { TicketID = ticket, LoggedInUserID = user })).Rows)!;
        Assert.Equal((8m, 8m, 0m), ((decimal)hours["TotalAssignedHours"]!, (decimal)hours["BookedHours"]!, (decimal)hours["RemainingHours"]!));

        // Lowering the 03/03 line from 4 to 2.5 frees 1.5 hours, so booked becomes 3 + 2.5 + 1 =
        // 6.5.
        await Api.Post("Timesheets", "BookTimesheets", new[] { Line(ticket, user, "03/03/2026", 2.5m, ids[1]) });
        // Filters by date range only, with no ticket, so exactly the edited 03/03 line should come
        // back.
        var march3 = (await Api.Post("Timesheets", "GetTimesheetsByUserID", new { LoggedInUserID = user, StartDate = "03/03/2026", EndDate = "03/03/2026" })).Rows;
        Assert.Equal(2.5m, (decimal)Assert.Single(march3)!["Hours"]!);
        Assert.Equal(0, (await Api.PostVerdict("Timesheets", "DeleteTS", new { TimesheetID = ids[0], LoggedInUserID = user })).Status);
        // An over-long LoggedInUserID makes the delete fail, so ids[1] survives.
        Api.Failed(await Api.Post("Timesheets", "DeleteTS", new { TimesheetID = ids[1], LoggedInUserID = Api.TooLong }));
        // Two lines remain: 03/03 at 2.5 hours and 04/03 at 1 hour.
        Assert.Equal(2, (await Api.Post("Timesheets", "GetTimesheetsByUserID", new { LoggedInUserID = user })).Rows.Count);
    }

    /// <summary>
    /// Every line gets the same billable and approved hours. A fixed-hour detail of 5 hours is
    /// added only when fixedTicket is nonzero.
    /// </summary>
    static object GenSheet(string customer, string project, int genID, IEnumerable<long> lines, decimal billable, long fixedTicket = 0) => new
    {
        RecMode = genID == 0 ? "InsertTimesheet" : "UpdateTimesheet", GenTSID = genID, CustomerID = customer, ProjectID = project,
        StartDate = "01/03/2026", EndDate = "31/03/2026", GeneratedBy = "admin", ApprovedBy = "admin",
        GenTimesheetDetails = lines.Select(id => new { TimesheetID = id, BillableHours = billable, Desc = "Billed", ApprovedHours = billable }),
        GenFixedHourDetails = fixedTicket == 0 ? Array.Empty<object>() : new object[] { new { TicketID = fixedTicket, BillableHours = 5m, ClientApprovedHours = 5m } },
    };

    /// <summary>SubmitGenTimesheets reads its body without the dd/MM/yyyy converter: the client sends no dates to it.</summary>
    static object SubmitBody(string customer, int genID, IEnumerable<long> lines) => new
    {
        GenTSID = genID, CustomerID = customer, GeneratedBy = "admin",
        GenTimesheetDetails = lines.Select(id => new { TimesheetID = id }), GenFixedHourDetails = Array.Empty<object>(),
    };

    [Fact]
    public async Task GeneratedTimesheets_GatherSaveSubmitPendingApproveInvoice()
    {
        var (customer, project, amc, ticket, user) = await Booking();
        var lines = await BookTwo(ticket, user);
        // A ticket with FixedHours should appear among fixed-hour items rather than among booked
        // timesheet lines.
        long fixedTicket = (long)(await Api.Post("Tickets", "SaveTicket", new { TicketID = 0, ProjectID = project, ShortTitle = "Upgrade", FixedHours = 5m, TicketDate = "10/03/2026", LoggedInUserID = "admin" })).Rows[0]!["TicketID"]!;
        // IsBillable 0 marks this ticket as non-billable, so its 1.5 booked hours should show only
        // in the NB query.
        long nbTicket = (long)(await Api.Post("Tickets", "SaveTicket", new { TicketID = 0, ProjectID = project, ShortTitle = "Internal", IsBillable = 0, TicketDate = "10/03/2026", LoggedInUserID = "admin" })).Rows[0]!["TicketID"]!;
        await Api.Post("Tickets", "SaveTicketAssignment", new[] { new { TicketID = nbTicket, AssignedToUserID = user, AssignedHours = 2m, LoggedInUserID = "admin" } });
        await Api.Post("Timesheets", "BookTimesheets", new[] { Line(nbTicket, user, "06/03/2026", 1.5m) });

        var period = new { CustomerID = customer, ProjectID = project, StartDate = "01/03/2026", EndDate = "31/03/2026", LoggedInUserID = "admin" };
        // Only the two billable lines come back; the non-billable 06/03 line is left out.
        Assert.Equal(lines, (await Api.Post("Timesheets", "GetTSHoursForGenTimesheets", period)).Rows.Select(r => (long)r!["TimesheetID"]!));
        Assert.Equal(new[] { fixedTicket }, (await Api.Post("Timesheets", "GetFixedHoursForGenTimesheets", period)).Rows.Select(r => (long)r!["TicketID"]!));
        Assert.Equal(1.5m, (decimal)Assert.Single((await Api.Post("Timesheets", "GetNBHoursForGenTimesheets", period)).Rows)!["Hours"]!);
        // Nothing is approved yet, so the AMC balance is still the full 100 hours.
        Assert.Equal(100m, (decimal)Assert.Single((await Api.Post("Timesheets", "GetAMCSummary", period)).Rows)!["BalanceHours"]!);

        var saved = await Api.Post("Timesheets", "SaveGenTimesheets", GenSheet(customer, project, 0, lines, 3m, fixedTicket));
        Assert.Equal(0, saved.Status);
        int gen = (int)saved.Rows[0]!["NewGenTSID"]!;
        // GenTSID 0 lists all sheets by the generator, and the new sheet must be among them.
        Assert.Contains(gen, (await Api.Post("Timesheets", "GetSavedTimesheets", new { GenTSID = 0, GeneratedBy = "admin" })).Rows.Select(r => (int)r!["GenTSID"]!));

        // Posts straight to the service with its own HttpClient and reads the raw JSON tables. It
        // uses GALVATIA_URL or a local default.
        using (var http = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("GALVATIA_URL") ?? "http://127.0.0.1:8080/") })
        {
            var data = JsonNode.Parse(await (await http.PostAsync("Timesheets.svc/GetGenTSDataByID", new StringContent($"{{\"GenTSID\":{gen}}}"))).Content.ReadAsStringAsync())!;
            // 11 = 3 + 3 billable hours plus 5 fixed hours. Table1 holds the two lines and Table2
            // the one fixed ticket.
            Assert.Equal((11m, 2, 1), ((decimal)data["Table"]![0]!["TotalHours"]!, data["Table1"]!.AsArray().Count, data["Table2"]!.AsArray().Count));
        }

        // A submit body without its detail arrays fails; the next call, with the line IDs,
        // succeeds.
        Api.Failed(await Api.Post("Timesheets", "SubmitGenTimesheets", new { GenTSID = gen, CustomerID = customer, GeneratedBy = "admin" }));
        Assert.Equal(0, (await Api.Post("Timesheets", "SubmitGenTimesheets", SubmitBody(customer, gen, lines))).Status);
        // An over-long CustomerID fails, so the pending save below is the one that counts.
        Api.Failed(await Api.Post("Timesheets", "SavePendingTimesheets", GenSheet(Api.TooLong, project, gen, lines, 2m)));
        Assert.Equal(0, (await Api.Post("Timesheets", "SavePendingTimesheets", GenSheet(customer, project, gen, lines, 2m, fixedTicket))).Status);
        // Approval without details fails, and an invoice number is refused before approval, which
        // returns a nonzero status.
        Api.Failed(await Api.Post("Timesheets", "ApproveGenTimesheets", new { GenTSID = gen, CustomerID = customer, GeneratedBy = "admin" }));
        Assert.NotEqual(0, (await Api.Post("Timesheets", "SaveAppTSInvoiceNo", new { GenTSID = gen, InvoiceNo = "INV-7", LoggedInUserID = "admin" })).Status);
        Assert.Equal(0, (await Api.Post("Timesheets", "ApproveGenTimesheets", GenSheet(customer, project, gen, lines, 2m))).Status);
        Assert.Equal(0, (await Api.Post("Timesheets", "SaveAppTSInvoiceNo", new { GenTSID = gen, InvoiceNo = "INV-7", LoggedInUserID = "admin" })).Status);
        Api.Failed(await Api.Post("Timesheets", "SaveAppTSInvoiceNo", new { GenTSID = gen, InvoiceNo = Api.TooLong, LoggedInUserID = "admin" }));

        var approved = Assert.Single((await Api.Post("Timesheets", "GetSavedTimesheets", new { GenTSID = gen })).Rows)!;
        // Status 4 follows approval. 9 = 2 + 2 billable plus the 5 fixed hours saved at the
        // pending step, although the approve body carries no fixed details.
        Assert.Equal((4, "INV-7", 9m), ((int)approved["GenTSStatus"]!, (string?)approved["InvoiceNo"], (decimal)approved["TotalHours"]!));
        // Approved lines and fixed tickets no longer show up for a new sheet in the same period.
        Assert.Empty((await Api.Post("Timesheets", "GetTSHoursForGenTimesheets", period)).Rows);
        Assert.Empty((await Api.Post("Timesheets", "GetFixedHoursForGenTimesheets", period)).Rows);
        // April's balance reflects the approved March hours: 100 − 9 = 91.
        Assert.Equal(91m, (decimal)(await Api.Post("Timesheets", "GetAMCSummary", new { CustomerID = customer, StartDate = "01/04/2026", EndDate = "30/04/2026", LoggedInUserID = "admin" })).Rows[0]!["BalanceHours"]!);
        Assert.Equal(amc, (int)approved["CustomerAMCID"]!);
        // A new sheet over the already-approved lines with 100000 billable hours is refused.
        Api.Failed(await Api.Post("Timesheets", "SaveGenTimesheets", GenSheet(customer, project, 0, lines, 100000m)));
    }

    [Fact]
    public async Task ActiveAMCLookups_ByCustomerAndByProject()
    {
        string customer = await CustomerProjectTests.NewCustomer();
        string p1 = await CustomerProjectTests.NewProject(customer), p2 = await CustomerProjectTests.NewProject(customer);
        int a1 = await AMCTests.NewAMC(customer, p1), a2 = await AMCTests.NewAMC(customer, p2);
        // An inactive AMC on p2 must not appear in either lookup.
        await AMCTests.NewAMC(customer, p2, isActive: 0);
        // By customer, both active AMCs return in creation order, and the inactive one is
        // excluded.
        Assert.Equal(new[] { a1, a2 }, (await Api.Post("Timesheets", "GetActiveAMCByCustomerID", new { CustomerID = customer })).Rows.Select(r => (int)r!["CustAMCID"]!));
        Assert.Equal(new[] { a2 }, (await Api.Post("Timesheets", "GetActiveAMCByProjectID", new { CustomerID = p2 })).Rows.Select(r => (int)r!["CustAMCID"]!));
    }

    [Fact]
    public async Task AMCHours_UsedAgainstBoughtPerMonth()
    {
        var (customer, project, amc, ticket, user) = await Booking();
        var lines = await BookTwo(ticket, user);
        // Billable 3.5 on each of the two lines gives 3.5 × 2 = 7 hours consumed once approved.
        int gen = (int)(await Api.Post("Timesheets", "SaveGenTimesheets", GenSheet(customer, project, 0, lines, 3.5m))).Rows[0]!["NewGenTSID"]!;
        await Api.Post("Timesheets", "SubmitGenTimesheets", SubmitBody(customer, gen, lines));
        await Api.Post("Timesheets", "ApproveGenTimesheets", GenSheet(customer, project, gen, lines, 3.5m));

        var calc = Assert.Single((await Api.Post("MemberData", "CalculateAMCHours", new { CustAMCID = amc, CustomerID = customer, CreatedBy = "admin" })).Rows)!;
        Assert.Equal((7m, 93m), ((decimal)calc["ConsumedHours"]!, (decimal)calc["BalanceHours"]!));
        var months = (await Api.Post("MemberData", "GetAMCMonthlySummary", new { CustAMCID = amc, CustomerID = customer, CreatedBy = "admin" })).Rows;
        // The summary has twelve monthly rows.
        Assert.Equal(12, months.Count);
        var march = months.Single(r => (string?)r!["ForMonth"] == "03/2026")!;
        // March buys nothing and uses 7, leaving 100 − 7 = 93.
        Assert.Equal((0m, 7m, 93m), ((decimal)march["PurchasedHours"]!, (decimal)march["UsedHours"]!, (decimal)march["BalanceHours"]!));
        // The first row carries the 100 hours from the AMC line dated 01/01/2026.
        Assert.Equal(100m, (decimal)months[0]!["PurchasedHours"]!);
    }
}
