/*
 * Holds the settings for one barcode label as a mutable object whose properties store and return
 * values exactly as assigned, with no checks or logic of their own.
 */
namespace UsingDLL32CA.Model
{
    public class ModelBarCodeConfig
    {
        /// <summary>
        /// Integer settings without an initializer, such as this ID and the barcode height and
        /// width, start at 0.
        /// </summary>
        private int _barcodeconfigid;
        public int BarCodeConfigID
        {
            get { return _barcodeconfigid; }
            set { _barcodeconfigid = value; }
        }
        /// <summary>
        /// Text settings start as an empty string rather than null, so reading them needs no null
        /// check unless a caller assigns null.
        /// </summary>
        private string _labelwidth = string.Empty;
        public string LabelWidth
        {
            get { return _labelwidth; }
            set { _labelwidth = value; }
        }
        private string _labelheight = string.Empty;
        public string LabelHeight
        {
            get { return _labelheight; }
            set { _labelheight = value; }
        }
        private int _fontweight;
        public int FontWeight
        {
            get { return _fontweight; }
            set { _fontweight = value; }
        }
        private int _fontbline;
        public int FontBLine
        {
            get { return _fontbline; }
            set { _fontbline = value; }
        }
        private string _barcodetype = string.Empty;
        public string BarCodeType
        {
            get { return _barcodetype; }
            set { _barcodetype = value; }
        }
        private int _barcodeheight;
        public int BarCodeHeight
        {
            get { return _barcodeheight; }
            set { _barcodeheight = value; }
        }
        private int _barcodewidth;
        public int BarCodeWidth
        {
            get { return _barcodewidth; }
            set { _barcodewidth = value; }
        }
        private int _barcodeset;
        public int BarCodeSet
        {
            get { return _barcodeset; }
            set { _barcodeset = value; }
        }
        private string _printcontent = string.Empty;
        public string PrintContent
        {
            get { return _printcontent; }
            set { _printcontent = value; }
        }
        private string _BarCode = string.Empty;
        public string BarCode
        {
            get { return _BarCode; }
            set { _BarCode = value; }
        }
        /// <summary>
        /// Defaults to 1, so a config built without setting it still asks for one copy; 0 or
        /// negative values are accepted unchanged.
        /// </summary>
        private int _PrintCount = 1;
        public int PrintCount
        {
            get { return _PrintCount; }
            set { _PrintCount = value; }
        }
        /// <summary>
        /// The angle is kept as text, defaulting to "0", so callers must parse it; nothing here
        /// checks that it is numeric.
        /// </summary>
        private string _RotationAngle = "0";
        public string RotationAngle
        {
            get { return _RotationAngle; }
            set { _RotationAngle = value; }
        }
        /// <summary>
        /// Defaults to 15, and RowMargin below defaults to 5; both setters accept any value.
        /// </summary>
        private int _FontSize = 15;
        public int FontSize
        {
            get { return _FontSize; }
            set { _FontSize = value; }
        }
        private int _RowMargin = 5;
        public int RowMargin
        {
            get { return _RowMargin; }
            set { _RowMargin = value; }
        }
    }
}
