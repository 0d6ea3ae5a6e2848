/*
 * Holds the SVG markup for the navigation icons as verbatim strings, where each doubled quote
 * becomes one quote character in the text. Most icons are outline drawings that share one cls-1
 * rule: no fill and a 4-pixel, round-capped blue stroke. The plus and minus icons are filled paths
 * styled by st0 instead. Each string carries its own style element, and a style element inside
 * inline SVG in an HTML page applies to the whole page, so editing a class in one icon can restyle
 * other icons that use the same class name.
 */
namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation
{
    /// <summary>
    /// Contains all the svg's for icons specific to the Wealth Advisor.
    /// </summary>
    public static class WealthAdvisorIcons
    {
        /// <summary>
        /// A get-only property, so callers cannot replace it. It draws, on a 90 by 90 box, a ring
        /// with a diagonal handle running to the corner at 88,88 and three bars of rising height
        /// inside the ring.
        /// </summary>
        public static string PerformanceReporting =>
            @"    <svg id=""iw-performance-reporting-icon"" xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 90 90"">
        <style>
            .cls-1{fill:none;stroke:#4178ff;stroke-linecap:round;stroke-linejoin:round;stroke-width:4px;}
        </style>
        <g>
            <circle class=""cls-1"" cx=""35.65"" cy=""35.65"" r=""33.65""/>
            <line class=""cls-1"" x1=""88"" y1=""88"" x2=""59.43"" y2=""59.43""/>
            <rect class=""cls-1"" x=""18.35"" y=""36.4"" width=""7.52"" height=""16.55""/>
            <rect class=""cls-1"" x=""31.89"" y=""28.13"" width=""7.52"" height=""24.83""/>
            <rect class=""cls-1"" x=""45.43"" y=""18.35"" width=""7.52"" height=""34.61""/>
        </g>
    </svg>";

        /// <summary>
        /// Used by ExpandableMenu while the submenu is closed. A horizontal and a vertical filled
        /// bar cross at 50,50 on a 100 by 100 box, and each bar is 51.91 − 48.09 = 3.82 units
        /// thick.
        /// </summary>
        public static string PlusIcon =>
            @"    <?xml version=""1.0"" encoding=""utf-8""?>
    <!-- Generator: Adobe Illustrator 24.1.2, SVG Export Plug-In . SVG Version: 6.00 Build 0)  -->
    <svg version=""1.1"" xmlns=""http://www.w3.org/2000/svg"" xmlns:xlink=""http://www.w3.org/1999/xlink"" x=""0px"" y=""0px""
	     viewBox=""0 0 100 100"" style=""enable-background:new 0 0 100 100;"" xml:space=""preserve"" id=""plus-icon"">
    <style type=""text/css"">
	    .st0{fill:#4178ff;}
    </style>
    <g>
	    <path class=""st0"" d=""M98.09,51.91H1.91C0.85,51.91,0,51.06,0,50s0.85-1.91,1.91-1.91h96.18c1.05,0,1.91,0.85,1.91,1.91
		    S99.14,51.91,98.09,51.91z""/>
	    <path class=""st0"" d=""M50,100c-1.06,0-1.91-0.86-1.91-1.91V1.91C48.09,0.85,48.94,0,50,0s1.91,0.85,1.91,1.91v96.18
		    C51.91,99.14,51.06,100,50,100z""/>
    </g>
    </svg>";

        /// <summary>
        /// Shown while the submenu is open. It has only the horizontal bar, with the same 3.82
        /// thickness centred on y 50, so switching from PlusIcon drops the vertical bar and the
        /// horizontal one stays almost in place. Its ends sit at x 0.15 and 99.85 rather than 0 and
        /// 100.
        /// </summary>
        public static string MinusIcon =>
            @"    <?xml version=""1.0"" encoding=""utf-8""?>
    <!-- Generator: Adobe Illustrator 24.1.2, SVG Export Plug-In . SVG Version: 6.00 Build 0)  -->
    <svg version=""1.1"" xmlns=""http://www.w3.org/2000/svg"" xmlns:xlink=""http://www.w3.org/1999/xlink"" x=""0px"" y=""0px""
	     viewBox=""0 0 100 100"" style=""enable-background:new 0 0 100 100;"" xml:space=""preserve"" id=""minus-icon"">
    <style type=""text/css"">
	    .st0{fill:#4178ff;}
    </style>
    <g>
	    <path class=""st0"" d=""M97.94,51.91H2.06C1,51.91,0.15,51.06,0.15,50S1,48.09,2.06,48.09h95.88c1.05,0,1.91,0.85,1.91,1.91
		    S98.99,51.91,97.94,51.91z""/>
    </g>
    </svg>";

        /// <summary>
        /// On a 90 by 60.09 box: a front rectangle with corner radius 3.74, a circle of radius
        /// 11.22 inside it, and one path tracing the visible edges of a second rectangle set up and
        /// to the right.
        /// </summary>
        public static string FinancialPlanning =>
            @"<svg id=""iw-financial-planning-icon"" xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 90 60.09"">
    <style>
        .cls-1{fill:none;stroke:#4178ff;stroke-linecap:round;stroke-linejoin:round;stroke-width:4px;}
    </style>
    <g>
        <rect class=""cls-1"" x=""2"" y=""13.22"" width=""74.78"" height=""44.87"" rx=""3.74"" ry=""3.74""/>
        <path class=""cls-1""
              d=""M76.78,46.87h7.48c2.07,0,3.74-1.67,3.74-3.74V5.74c0-2.07-1.67-3.74-3.74-3.74H16.96c-2.07,0-3.74,1.67-3.74,3.74v7.48""/>
        <circle class=""cls-1"" cx=""39.39"" cy=""35.65"" r=""11.22""/>
    </g>
</svg>";

        /// <summary>
        /// From here on the icons are public static fields, not properties. They are set during
        /// static initialization, and any code can reassign them, which changes what every later
        /// reader gets. This one draws a rounded square that is open at its top right, with a
        /// slanted closed path and two short lines reaching into that gap.
        /// </summary>
        public static string InvestmentResearch =
            @"<svg id=""iw-investment-research-icon"" xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 88.45 88.45"">
    <style>
        .cls-1{fill:none;stroke:#4178ff;stroke-linecap:round;stroke-linejoin:round;stroke-width:4px;}
    </style>
    <g>
        <path class=""cls-1""
              d=""M76.78,49.06v29.91c0,4.13-3.35,7.48-7.48,7.48H9.48c-4.13,0-7.48-3.35-7.48-7.48V19.15c0-4.13,3.35-7.48,7.48-7.48h29.91""/>
        <path class=""cls-1""
              d=""M50.61,52.8h-14.96v-14.96L70.4,3.1c1.46-1.46,3.83-1.46,5.29,0l9.67,9.67c1.46,1.46,1.46,3.83,0,5.29l-34.75,34.75Z""/>
        <line class=""cls-1"" x1=""62.6"" y1=""10.89"" x2=""77.56"" y2=""25.85""/>
        <line class=""cls-1"" x1=""35.65"" y1=""52.8"" x2=""31.91"" y2=""56.54""/>
    </g>
</svg>";

        /// <summary>
        /// On a 75.04 by 90 box: a bell-like closed path whose base runs 71.04 units along y 76.78,
        /// and a small rounded cap beneath it reaching down to y 88.
        /// </summary>
        public static string Alerts =
            @"<svg id=""iw-alerts-icon"" xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 75.04 90"" style=""enable-background:new 0 0 100 100;"" xml:space=""preserve"">
    <style>.cls-1{fill:none;stroke:#4178ff;stroke-linecap:round;stroke-linejoin:round;stroke-width:4px;}</style>
    <g>
        <path class=""cls-1"" d=""M63.7,48.74v-18.7c0-14.58-11.59-28.04-26.17-28.04S11.35,15.46,11.35,30.04v18.7c0,14.96-9.35,28.04-9.35,28.04h71.04s-9.35-13.09-9.35-28.04Z""/>
        <path class=""cls-1"" d=""M37.52,88h0c-5.16,0-9.35-4.19-9.35-9.35v-1.87h18.7v1.87c0,5.16-4.19,9.35-9.35,9.35Z""/>
    </g>
</svg>";

        /// <summary>
        /// On a 90 by 90 box: a central circle of radius 15.14 at 38.86,45.61 and five smaller
        /// outer circles, four of radius 6.88 and one of 8.6, with five lines running between the
        /// outer circles and the centre.
        /// </summary>
        public static string ComplianceBlotters =
            @"<svg id=""iw-compliance-blotters-icon"" xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 90 90"">
    <style>
        .cls-1{fill:none;stroke:#4178ff;stroke-linecap:round;stroke-linejoin:round;stroke-width:4px;}
    </style>
    <g>
        <circle class=""cls-1"" cx=""60.48"" cy=""72.52"" r=""6.88""/>
        <circle class=""cls-1"" cx=""15.76"" cy=""8.88"" r=""6.88""/>
        <circle class=""cls-1"" cx=""81.12"" cy=""43.28"" r=""6.88""/>
        <circle class=""cls-1"" cx=""63.92"" cy=""17.48"" r=""6.88""/>
        <circle class=""cls-1"" cx=""10.6"" cy=""79.4"" r=""8.6""/>
        <line class=""cls-1"" x1=""19.5"" y1=""14.64"" x2=""30.69"" y2=""30.47""/>
        <line class=""cls-1"" x1=""50.24"" y1=""32.93"" x2=""59.38"" y2=""22.61""/>
        <line class=""cls-1"" x1=""49.18"" y1=""56.87"" x2=""56.46"" y2=""66.96""/>
        <line class=""cls-1"" x1=""27.64"" y1=""57.04"" x2=""15.79"" y2=""72.59""/>
        <line class=""cls-1"" x1=""74.24"" y1=""43.28"" x2=""54"" y2=""43.28""/>
        <circle class=""cls-1"" cx=""38.86"" cy=""45.61"" r=""15.14""/>
    </g>
</svg>";

        /// <summary>
        /// Two axes meet at 2,88. A broken line rises through two circles of radius 7.48 to
        /// 84.26,31.91, and the polyline draws an arrowhead at that end.
        /// </summary>
        public static string Proposals =
            @"<svg id=""iw-proposals-icon"" xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 90 90"">
    <style>
        .cls-1{fill:none;stroke:#4178ff;stroke-linecap:round;stroke-linejoin:round;stroke-width:4px;}
    </style>
    <g>
        <circle class=""cls-1"" cx=""31.91"" cy=""50.61"" r=""7.48""/>
        <circle class=""cls-1"" cx=""61.83"" cy=""65.57"" r=""7.48""/>
        <line class=""cls-1"" x1=""84.26"" y1=""31.91"" x2=""65.42"" y2=""58.98""/>
        <line class=""cls-1"" x1=""55.13"" y1=""62.24"" x2=""38.61"" y2=""53.94""/>
        <line class=""cls-1"" x1=""27.24"" y1=""56.44"" x2=""2"" y2=""88""/>
        <line class=""cls-1"" x1=""2"" y1=""2"" x2=""2"" y2=""88""/>
        <line class=""cls-1"" x1=""88"" y1=""88"" x2=""2"" y2=""88""/>
        <polyline class=""cls-1"" points=""69.3 35.65 84.26 31.91 88 46.87""/>
    </g>
</svg>";

        /// <summary>
        /// The only icon with a second class: cls-2 fills with zero stroke width. It is used for
        /// two mirrored paths whose edges sit at x 44.3 and 45.7, leaving a 1.4-unit gap between
        /// them. The cls-1 shapes draw the lid band, the handle and the box.
        /// </summary>
        public static string Portfolios =
            @"<svg id=""iw-portfolios-icon"" xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 90 77.05"">
    <style>
        .cls-1{fill:none;stroke:#4178ff;stroke-linecap:round;stroke-linejoin:round;stroke-width:4px;}.cls-2{fill:#4178ff;stroke-width:0px;}
    </style>
    <g>
        <line class=""cls-1"" x1=""4.95"" y1=""37.22"" x2=""85.05"" y2=""37.22""/>
        <path class=""cls-1"" d=""M27.38,13.88V5.08c0-1.7,1.38-3.08,3.08-3.08h29.09c1.7,0,3.08,1.38,3.08,3.08v8.81""/>
        <rect class=""cls-1"" x=""4.95"" y=""37.22"" width=""80.11"" height=""37.82""/>
        <polygon class=""cls-1"" points=""87.87 37.22 2.13 37.22 2 13.88 88 13.88 87.87 37.22""/>
        <path class=""cls-2""
              d=""M44.3,44.68v22.38h-7.69v-.7c2.7,0,4.89-2.19,4.89-4.9v-11.19c0-2.7-2.19-4.9-4.89-4.9v-.7h7.69Z""/>
        <path class=""cls-2""
              d=""M45.7,44.68v22.38h7.69v-.7c-2.7,0-4.89-2.19-4.89-4.9v-11.19c0-2.7,2.19-4.9,4.89-4.9v-.7h-7.69Z""/>
    </g>
</svg>";

        /// <summary>
        /// Three figures on a 90 by 58.8 box. The side heads are circles of radius 7.21 at x 21.93
        /// and 68.07, symmetric about the centre line x 45, since 45 − 21.93 = 23.07 = 68.07 − 45.
        /// </summary>
        public static string Crm =
            @"<svg id=""iw-crm-tools-icon"" xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 90 58.8"">
    <style>
        .cls-1{fill:none;stroke:#4178ff;stroke-linecap:round;stroke-linejoin:round;stroke-width:4px;}
    </style>
    <g>
        <path class=""cls-1""
              d=""M53.65,16.1c0,4.96-3.87,8.97-8.65,8.97s-8.65-4.02-8.65-8.97v-5.13c0-4.96,3.87-8.97,8.65-8.97s8.65,4.02,8.65,8.97v5.13Z""/>
        <circle class=""cls-1"" cx=""21.93"" cy=""10.65"" r=""7.21""/>
        <path class=""cls-1""
              d=""M29.19,34.13c-2.85-2.07-6.35-3.29-10.15-3.29-8.42,0-15.43,6.03-16.99,13.99-.35,1.73,1.1,3.32,2.86,3.32h14.13""/>
        <path class=""cls-1""
              d=""M45,33.73h0c-11.63,0-21.25,8.61-22.84,19.8-.25,1.73,1.13,3.280,2.88,3.28h39.930c1.75,0,3.13-1.55,2.88-3.28-1.59-11.19-11.21-19.8-22.84-19.8Z""/>
        <circle class=""cls-1"" cx=""68.07"" cy=""10.65"" r=""7.21""/>
        <path class=""cls-1""
              d=""M60.81,34.13c2.85-2.07,6.35-3.29,10.15-3.29,8.42,0,15.43,6.03,16.99,13.99.35,1.73-1.1,3.32-2.86,3.32h-14.13""/>
    </g>
</svg>";
    }
}
