/*
 * xUnit tests drive SusiHardwareController and SusiPlugin against the simulated board and then
 * check the board's static state. That state is static and shared, so parallel runs are switched
 * off and BoardTests restores the default board before every test.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Susi4.APIs;
using Susi4.Plugin;
using Susi4.ServiceController;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on the default simulated board.
public abstract class BoardTests
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so this constructor runs before each one.
    /// </summary>
    protected BoardTests()
    {
        // Fresh collections replace any that a test emptied or changed, including bank 0's
        // Direction and Level.
        SusiBoard.Values = new Dictionary<uint, uint> { { 0x30000u, 1u } };
        SusiGPIO.Banks = new Dictionary<uint, SusiGPIO.Bank> { { 0u, new SusiGPIO.Bank { Input = 0xFFu, Output = 0xFFu } } };
        SusiSMB.Registers.Clear();
        // HideIIC is static too; left true, it would disable every later plug-in.
        Host.Config.HideIIC = false;
    }
}

public class ControllerTests : BoardTests
{
    [Fact]
    public void StartUpSetsFlagsAndPinDirections()
    {
        SusiHardwareController.InitializeHardware();
        Assert.True(SusiHardwareController.SUSI && SusiHardwareController.ConexaoI2C
            && SusiHardwareController.GPIO && SusiHardwareController.PIN);
        Assert.Equal(0xFFu, SusiGPIO.Banks[0].Direction);
    }

    [Fact]
    public void StartUpWithoutGpioBankClearsGpioFlags()
    {
        SusiGPIO.Banks.Clear();
        SusiHardwareController.InitializeHardware();
        // Without bank 0, SUSI goes false along with GPIO and PIN, while the I2C flag stays true.
        Assert.False(SusiHardwareController.GPIO || SusiHardwareController.PIN || SusiHardwareController.SUSI);
        Assert.True(SusiHardwareController.ConexaoI2C);
    }

    [Fact]
    public void WriteI2CStoresByteInDeviceRegister()
    {
        SusiHardwareController.WriteI2C("50", 'A', 7);
        // The address text is read as hex, so "50" gives 0x50, and 'A' becomes command 0x41.
        Assert.Equal(7, SusiSMB.Registers[(0x50, 0x41)]);
        Assert.Throws<FormatException>(() => SusiHardwareController.WriteI2C("ZZ", 'A', 7));
    }

    [Fact]
    public void FlagJoyStickReadsBit4OfBank0()
    {
        // 0x10 has only bit 4 set, giving 1; 0xEF has every low bit but bit 4, giving 0.
        SusiGPIO.Banks[0].Level = 0x10u;
        Assert.Equal(1, SusiHardwareController.FlagJoyStick());
        SusiGPIO.Banks[0].Level = 0xEFu;
        Assert.Equal(0, SusiHardwareController.FlagJoyStick());
    }
}

public class PluginTests : BoardTests
{
    private static SusiPlugin Create()
    {
        SusiPlugin plugin = new SusiPlugin(".");
        plugin.OnCreate();
        return plugin;
    }

    [Fact]
    public void PluginIsEnabledOnlyWithVisibleI2CBus()
    {
        SusiPlugin plugin = Create();
        Assert.Equal("I2C", plugin.Name);
        Assert.IsType<ctlMain>(plugin.MainInterface);
        Assert.True(plugin.Enable);

        Host.Config.HideIIC = true;
        Assert.False(Create().Enable);

        Host.Config.HideIIC = false;
        // Removing id 0x30000 takes the I2C bus off the simulated board.
        SusiBoard.Values.Remove(0x30000u);
        Assert.False(Create().Enable);
    }

    private static Control Find(Control page, string name)
    {
        // The search covers child controls too, since the boxes sit inside a panel; it throws if
        // no control has that name.
        return page.Controls.Find(name, true)[0];
    }

    [Fact]
    public void PageWritesByteAndReportsMistakes()
    {
        Control page = new SusiPlugin(".").MainInterface;
        Find(page, "txtAddress").Text = "50";
        Find(page, "txtCommand").Text = "A";
        Find(page, "txtData").Text = "7";
        ((Button)Find(page, "btnWrite")).PerformClick();
        Assert.Equal(7, SusiSMB.Registers[(0x50, 0x41)]);

        SusiSMB.Registers.Clear();
        // Only the address is now wrong, so no write may happen and the error must appear in the
        // status label.
        Find(page, "txtAddress").Text = "";
        ((Button)Find(page, "btnWrite")).PerformClick();
        Assert.Empty(SusiSMB.Registers);
        Assert.NotEqual("", Find(page, "lblStatus").Text);
    }
}
