/*
 * Holds one pane's saved floating geometry, dock location and activation data. It converts between
 * the string forms used for storage (an "x,y,w,h" rect, a "w,h" size and a location name) and
 * typed Point, Size and PaneLocation values. Unset or zero geometry falls back to defaults fixed
 * at construction. Reading NextPaneLayout shifts the remembered location by a margin so that
 * successive floating windows cascade.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;

using Infragistics.Windows.DockManager;

using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shared.Utilities;

public class PersistenceLayout : IPersistenceLayout
{
    Point lastFloatingLocation;
    Size lastFloatingSize;
    String lastFloatingWindowRect;
    String floatingSize;
    PaneLocation? lastPaneLocation;
    Point defaultFloatingLocation = new(300,300);
    Size defaultFloatingSize = new(465,400);
    Point defaultFloatingWindowMargin = new(34, 29);

    public PersistenceLayout()
    {
        Location = $"{nameof(PaneLocation.Floating)}";
    }

    public PersistenceLayout(Point defaultFloatingLocation, Size defaultFloatingSize,Point defaultFloatingWindowMargin)
    {
        this.defaultFloatingLocation = defaultFloatingLocation; 
        this.defaultFloatingSize = defaultFloatingSize;
        this.defaultFloatingWindowMargin = defaultFloatingWindowMargin;
        Location = $"{nameof(PaneLocation.Floating)}";
        IsDynamicSizedPane = false;
    }

    public Point DefaultFloatingLocation => defaultFloatingLocation;

    public Size DefaultFloatingSize => defaultFloatingSize;

    public Point DefaultFloatingWindowMargin => defaultFloatingWindowMargin;

    public String FloatingSize 
    {
        get 
        {
           return floatingSize; 
        }
        set 
        {
            floatingSize = value;
            // A blank value falls back to the default size. Otherwise the value must hold two
            // invariant-culture numbers separated by a comma, width first; for example, "465,400"
            // gives width 465 and height 400.
            lastFloatingSize = new Size(string.IsNullOrWhiteSpace(FloatingSize) ? defaultFloatingSize.Width : Convert.ToDouble(FloatingSize.Split(',')[0], CultureInfo.InvariantCulture),string.IsNullOrWhiteSpace(FloatingSize) ? defaultFloatingSize.Height : Convert.ToDouble(FloatingSize.Split(',')[1], CultureInfo.InvariantCulture));
        }
    }

    public String LastFloatingWindowRect
    {
        get
        {
            // When blank, the rect is built from the raw location and size fields, for example
            // "300,300,465,400". The defaulting properties are not used here, so unset fields
            // appear as zeros.
            if(string.IsNullOrWhiteSpace(lastFloatingWindowRect))
                lastFloatingWindowRect = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", lastFloatingLocation.X, lastFloatingLocation.Y, lastFloatingSize.Width, lastFloatingSize.Height);

            return lastFloatingWindowRect;
        }
        set
        {
            lastFloatingWindowRect = value;
            // Only the first two numbers are read, as the location; "120,80,465,400" gives
            // (120,80). The size parts are not parsed here.
            lastFloatingLocation = new Point(string.IsNullOrWhiteSpace(lastFloatingWindowRect) && LastFloatingWindowRect.Equals("0,0,0,0", StringComparison.Ordinal) ? defaultFloatingLocation.X : Convert.ToDouble(LastFloatingWindowRect.Split(',')[0], CultureInfo.InvariantCulture), string.IsNullOrWhiteSpace(lastFloatingWindowRect) && LastFloatingWindowRect.Equals("0,0,0,0", StringComparison.Ordinal) ? defaultFloatingLocation.Y : Convert.ToDouble(LastFloatingWindowRect.Split(',')[1], CultureInfo.InvariantCulture));
        }
    }

    public String Location { get; set; }

    public DateTime? LastActivatedTime { get; set; }

    public Point LastFloatingLocation
    { 
        get
        {
            // A stored (0,0) counts as unset and is replaced by the default location, and that
            // replacement is kept in the field.
            if(lastFloatingLocation.Equals(new Point(0,0)))
                lastFloatingLocation = defaultFloatingLocation;

            return lastFloatingLocation; 
        }
        set
        {
            lastFloatingLocation = value;
        }
    }

    public Size LastFloatingSize
    { 
        get
        {
            // An empty, zero or NaN size is replaced by the default size.
            if (lastFloatingSize.IsEmpty || lastFloatingSize.Equals(new Size(0,0)) || lastFloatingSize.Equals(new Size(double.NaN, double.NaN)) )
                lastFloatingSize = defaultFloatingSize;
            return lastFloatingSize;
        }
        set
        {
            lastFloatingSize = value;
        }
    }

    /// <summary>
    /// A blank Location also counts as floating.
    /// </summary>
    public bool IsFloatingWindow => string.IsNullOrWhiteSpace(Location) || Location == $"{nameof(PaneLocation.Floating)}";

    /// <summary>
    /// Each read builds a new instance that copies this object's default location and size.
    /// </summary>
    public PersistenceLayout DefaultInstance => new()
    {
        LastFloatingLocation = defaultFloatingLocation,
        LastFloatingSize = defaultFloatingSize,
        Location = $"{nameof(PaneLocation.Floating)}",
        PaneWindowLocation = PaneLocation.Floating
    };

    public PaneLocation? PaneWindowLocation
    {
        get
        {
            // The value is rederived from the Location string on each read, so an unknown string
            // reads as Floating.
            lastPaneLocation = PaneLocationConverter.GetPaneLocation(Location);
            return lastPaneLocation;
        }
        set
        {
            lastPaneLocation = value;
            // A null value is stored as "Floating".
            Location = PaneLocationConverter.GetLocation(value ?? PaneLocation.Floating);
        }
    }

    public PersistenceLayout NextPaneLayout 
    {  
        get 
        {
            // Each read moves the location. With (300,300) and margin (34,29), the first read
            // gives (334,329) and the second gives (368,358).
            SetNextPaneLayout();
            return this;
        }
    }

    public String LastPaneName { get; set; }

    public Boolean IsLastActiveWindowDocked { get; set; }

    public Boolean IsDynamicSizedPane { get; set; }

    public void SetNextPaneLayout()
    {
        // Reading through the property first turns an unset (0,0) location into the default before
        // the margin is added.
        var lastLocation = LastFloatingLocation;
        lastLocation.X += defaultFloatingWindowMargin.X;
        lastLocation.Y += defaultFloatingWindowMargin.Y;
        lastFloatingLocation = lastLocation;
    }
}
