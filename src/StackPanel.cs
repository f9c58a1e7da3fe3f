using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Ein spezielles Panel, das die Steuerelemente von oben nach unten stapelt. </summary>
public class StackPanel : Panel
{
  /// <summary>
  /// Erzeuge ein Panel mit eingeschaltetem AutoScroll.</summary>
  public StackPanel()
  {
    // AutoScroll starts out on; the DefaultValue(true) on the shadowing property below matches
    // this, so the designer only writes the value out when it is false.
    AutoScroll = true;
  }

  [System.ComponentModel.DefaultValue(true)]
  public new bool AutoScroll
  {
    get { return base.AutoScroll; }
    set { base.AutoScroll = value; }
  }
  
  /// <summary>
  /// Gibt das erwünschte Layout zurück. </summary>
  /// <param name="proposedSize">vorsichtsmäßig </param>
  public override Size GetPreferredSize(Size proposedSize)
  {
    // Height is the base preferred height plus vertical padding plus each visible control's height
    // and vertical margin; width stays as proposed. Example: padding 4+4 and two controls of
    // height 20 with margins 3+3 give base + 8 + 26 + 26.
    proposedSize.Height = base.GetPreferredSize(proposedSize).Height + Padding.Vertical;
    foreach (Control control in Controls)
    {
      if (control.Visible)
      {
        proposedSize.Height += control.Height + control.Margin.Vertical;
      }
    }
    return proposedSize;
  }

  /// <summary>
  /// Stellt das Layout dar - von oben nach unten gestapelt. </summary>
  public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
  {
    get
    {
      // All StackPanels share this one engine, which keeps no state between calls.
      return StackLayout.Instance;
    }
  }

  private class StackLayout : System.Windows.Forms.Layout.LayoutEngine
  {
    /// <summary>
    /// Gibt die (hier einzige) Instanz des Layouts an. </summary>
    internal static readonly StackLayout Instance;
    static StackLayout()
    {
      Instance = new StackLayout();
    }

    /// <summary>
    /// Legt die sichtbaren Steuerelemente untereinander an. </summary>
    /// <param name="container">hier es umfassende Stackpanel</param>
    /// <param name="layoutEventArgs"></param>
    public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
    {
      StackPanel panel = container as StackPanel;
      if (panel == null) return false; 

      // DisplayRectangle covers padding and the current scroll offset, so children move with
      // scrolling.
      Rectangle bounds = panel.DisplayRectangle;
      Point nextControlLocation = bounds.Location;
      Size containerSize = panel.Size;
      bool displayVerticalScrollbar = panel.VerticalScroll.Visible;      


      foreach (Control control in panel.Controls)
      {
        if (!control.Visible)
        {
          continue;
        }        
        nextControlLocation.Offset(control.Margin.Left, control.Margin.Top);

        control.Location = nextControlLocation;
        Size s = control.GetPreferredSize(bounds.Size);
        
        // Controls that are not AutoSize are stretched to the full width minus their side margins:
        // width 200 and margins 3/3 give 194.
        if (!control.AutoSize)
          s.Width = bounds.Width - control.Margin.Left - control.Margin.Right;
        control.Size = s;
        // X goes back to the left edge so left margins do not add up from one control to the next.
        nextControlLocation.X = bounds.X;
        nextControlLocation.Y += control.Height + control.Margin.Bottom;
      }

      // Once the stack is taller than the area, a vertical scrollbar will appear and take width,
      // so the second pass lays everything out again in the narrowed area to keep stretched
      // controls clear of it.
      if (!displayVerticalScrollbar && panel.AutoScroll && nextControlLocation.Y > bounds.Height) // dann auf alle Fälle ein vertikaler Scroller
      {
        bounds.Width -= SystemInformation.VerticalScrollBarWidth;
        nextControlLocation = bounds.Location;
        foreach (Control control in panel.Controls)
        {
          if (control.Visible)
          {
            nextControlLocation.Offset(control.Margin.Left, control.Margin.Top);
            control.Location = nextControlLocation;
            Size s = control.GetPreferredSize(bounds.Size);
            if (!control.AutoSize)
              s.Width = bounds.Width - control.Margin.Left - control.Margin.Right;
            control.Size = s;
            nextControlLocation.X = bounds.X;
            nextControlLocation.Y += control.Height + control.Margin.Bottom;
          }
        }
      }
      return false;
    }
  }
}
