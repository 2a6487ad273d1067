/*
 * Drives the Timesheets operations for holidays and working Saturdays, card-machine attendance,
 * birthdays and outdoor entries. Most data goes in through service posts, but attendance rows are
 * written straight into the Attendance table with Api.DbScalar, as the card machine's import
 * would. A random year and unique employee and card IDs keep runs apart. Dates built from
 * DateTime.Today make the window checks hold whatever day the tests run.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace GalvaTia.Tests;

public class CalendarTests
{
    [Fact]
    public async Task Holidays_SaveHolidayAndWorkingSaturdayListDelete()
    {
        // Next(30, 90) gives 30 to 89, so the year falls in 2030 to 2089 and repeated runs seldom
        // meet each other's holidays.
        int year = 2000 + Random.Shared.Next(30, 90);
        var ids = new List<int>();
        // DayType 1 is the holiday with 0 working hours; DayType 0 is the working Saturday with 8
        // hours; each insert's new DayID is kept in order.
        foreach (var (date, type, comment) in new[] { ($"26/01/{year}", 1, "Republic Day"), ($"04/03/{year}", 0, "Working Saturday") })
            ids.Add((int)(await Api.Post("Timesheets", "SaveHoliday", new { RecMode = "InsertHoliday", DayID = 0, HolidayWeekendDate = date, DayType = type, DayComment = comment, WorkingHours = type == 0 ? 8 : 0 })).Rows[0]!["DayID"]!);
        // A second holiday on the same date is expected to be refused with a non-zero Status.
        Assert.NotEqual(0, (await Api.Post("Timesheets", "SaveHoliday", new { RecMode = "InsertHoliday", DayID = 0, HolidayWeekendDate = $"26/01/{year}", DayType = 1, DayComment = "Again" })).Status);
        // A yyyy-MM-dd date is expected to fail with Status -1, since this operation takes
        // dd/MM/yyyy.
        Api.Failed(await Api.Post("Timesheets", "SaveHoliday", new { RecMode = "InsertHoliday", DayID = 0, HolidayWeekendDate = $"{year}-08-15", DayType = 1, DayComment = "Independence Day" }));

        // DayID 0 with a Year lists that year's days, expected in date order: 26 January before 4
        // March.
        var days = (await Api.Post("Timesheets", "GetHolidays", new { DayID = 0, Year = year })).Rows;
        Assert.Equal(new[] { "Republic Day", "Working Saturday" }, days.Select(r => (string?)r!["DayComment"]));
        Assert.Equal((0, 8), ((int)days[1]!["DayType"]!, (int)days[1]!["WorkingHours"]!));
        // GetAllHolidays spans every year, so it holds at least this run's two days.
        Assert.True((await Api.Post("Timesheets", "GetAllHolidays", new { })).Rows.Count >= 2);

        await Api.Post("Timesheets", "DeleteHolidayWorkingDay", new { DayID = ids[0] });
        // After the holiday is deleted, only the working Saturday's ID is left for the year.
        Assert.Equal(new[] { ids[1] }, (await Api.Post("Timesheets", "GetHolidays", new { Year = year })).Rows.Select(r => (int)r!["DayID"]!));
    }

    [Fact]
    public async Task Attendance_TheCardMachinesRowsOfAnEmployee()
    {
        var (emp, user) = await MemberTests.NewEmployeeUser();
        string card = Api.Unique("CARD");
        // MachineId is what links the employee to the attendance rows keyed by card.
        await Api.Post("MemberData", "SaveEmployee", new { RecMode = "U", EmployeeID = emp, FirstName = "A", IsActive = 1, MachineId = card, CAddress = new { }, PAddress = new { } });
        // as the card machine's import writes them
        var today = DateTime.Today;
        // Yesterday and 20 days ago, each 09:00 to 17:30, which is 8.5 hours of work.
        foreach (var day in new[] { today.AddDays(-1), today.AddDays(-20) })
            await Api.DbScalar("INSERT INTO Attendance (MachineID, AttendanceDate, InTime, OutTime) VALUES (@m, @d, @i, @o)",
                ("@m", card), ("@d", day), ("@i", day.AddHours(9)), ("@o", day.AddHours(17.5)));

        // This operation takes the employee ID in UserID and is expected to return both days.
        var all = (await Api.Post("Timesheets", "GetAllMyAttendance", new { UserID = emp })).Rows;
        Assert.Equal(new[] { 8.5m, 8.5m }, all.Select(r => (decimal)r!["WorkHours"]!));
        // This operation takes the user ID and is expected to return only yesterday; the day 20
        // days back lies outside its window.
        var recent = Assert.Single((await Api.Post("Timesheets", "GetDBMyAttendance", new { UserID = user })).Rows)!;
        Assert.Equal(today.AddDays(-1).ToString("dd-MM-yyyy 00:00:00"), (string?)recent["AttendanceDate"]);
    }

    [Fact]
    public async Task Birthdays_InTheComingDaysAndByMonth()
    {
        // Birthdays are placed relative to a day three days ahead.
        var soon = DateTime.Today.AddDays(3);
        var names = new List<string>();
        // The first birthday falls on that day, 30 years back; the second is 41 years back and 60
        // days later, so it falls about 63 days from today.
        foreach (var born in new[] { soon.AddYears(-30), soon.AddYears(-41).AddDays(60) })
        {
            string emp = Api.Unique("E");
            names.Add(emp);
            await Api.Post("MemberData", "SaveEmployee", new { RecMode = "I", EmployeeID = emp, FirstName = emp, IsActive = 1, BirthDate = born.ToString("dd/MM/yyyy"), CAddress = new { }, PAddress = new { } });
        }
        // Month 0 asks for coming birthdays: the first employee is in that window, the second is
        // not.
        var coming = (await Api.Post("Timesheets", "GetDBBirthdays", new { Month = 0 })).Rows.Select(r => (string?)r!["EmployeeID"]).ToList();
        Assert.Contains(names[0], coming);
        Assert.DoesNotContain(names[1], coming);
        // Asking for the month of the second birthday finds it.
        Assert.Contains(names[1], (await Api.Post("Timesheets", "GetDBBirthdays", new { Month = soon.AddDays(60).Month })).Rows.Select(r => (string?)r!["EmployeeID"]));
    }

    [Fact]
    public async Task OutdoorEntries_RecordTwoDaysListUpdateDelete()
    {
        var (emp, _) = await MemberTests.NewEmployeeUser();
        string project = await CustomerProjectTests.NewProject(await CustomerProjectTests.NewCustomer());
        // This service takes dates as yyyy-MM-dd HH:mm:ss text, unlike the dd/MM/yyyy of the
        // holiday and AMC operations.
        foreach (var day in new[] { "2026-03-02", "2026-03-03" })
            Assert.Equal(0, (await Api.Post("Timesheets", "SaveOutdoorEntry", new { RecMode = "Insert", EmployeeID = emp, ODDate = day + " 00:00:00", InTime = day + " 10:00:00", OutTime = day + " 18:00:00", ProjectID = project, Remarks = "Client site", LoggedInUserID = emp })).Status);
        // The update is matched on employee and ODDate and moves the 3 March out time from 18:00
        // to 14:30.
        Assert.Equal(0, (await Api.Post("Timesheets", "SaveOutdoorEntry", new { RecMode = "Update", EmployeeID = emp, ODDate = "2026-03-03 00:00:00", InTime = "2026-03-03 10:00:00", OutTime = "2026-03-03 14:30:00", ProjectID = project, Remarks = "Half day", LoggedInUserID = emp })).Status);

        var entries = (await Api.Post("Timesheets", "GetOutdoorEntries", new { EmployeeID = emp })).Rows;
        Assert.Equal(new[] { "Client site", "Half day" }, entries.Select(r => (string?)r!["Remarks"]));
        // Times come back as dd-MM-yyyy HH:mm:ss, confirming the updated out time.
        Assert.Equal("03-03-2026 14:30:00", (string?)entries[1]!["OutTime"]);

        // An entry is deleted by employee, ODDate and InTime together.
        await Api.Post("Timesheets", "DeleteOutdoorEntry", new { EmployeeID = emp, ODDate = "2026-03-02 00:00:00", InTime = "2026-03-02 10:00:00" });
        Assert.Equal(new[] { "Half day" }, (await Api.Post("Timesheets", "GetOutdoorEntries", new { EmployeeID = emp })).Rows.Select(r => (string?)r!["Remarks"]));
    }
}
