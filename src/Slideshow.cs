using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Collections;
using System.Text.RegularExpressions;

namespace DesktopSlideshow
{
    /// <summary>
    /// Cusomt Exception class for Slideshow-type errors.
    /// </summary>
    public class SlideshowException : ApplicationException
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SlideshowException()
            : base()
        {
        }

        /// <summary>
        /// Constructor takes a message string.
        /// </summary>
        /// <param name="m">message.</param>
        public SlideshowException(string m)
            : base(m)
        {
        }
    }
    
    /// <summary>
    /// Source is just a single location on disk, along with its source type (file or directory).
    /// </summary>
    [Serializable]
    public class Source
    {
        /// <summary>
        /// Path to image or directory.
        /// </summary>
        public string location;
        
        /// <summary>
        /// Type of location (file or directory).
        /// </summary>
        public SourceTypeEnum type;

        /// <summary>
        /// Constructs Source object from a path.
        /// </summary>
        /// <param name="s"></param>
        public Source(String s)
        {
            location = s;
            // The type is fixed at construction; a path that later vanishes or appears keeps its
            // first type.
            type = GetTypeFromPath(s);
        }
       
        /// <summary>
        /// Returns the location of the source.
        /// </summary>
        /// <returns>Path to image or directory.</returns>
        public override string ToString()
        {
            return location;
        }

        /// <summary>
        /// Returns apporpriate SourceType for a path.
        /// </summary>
        /// <param name="path">path to slideshow image or directory.</param>
        /// <returns></returns>
        public static SourceTypeEnum GetTypeFromPath(string path)
        {
            //Our regex is current case-insentitive, so no need to match upper/lower case.
            Regex re = new Regex("(gif|jpg|jpeg|png|bmp)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            
            // Null or empty paths are rejected before touching the file system.
            if(path == null || path.Length == 0) return SourceTypeEnum.BADTYPE;
                
            //Is the path a directory?
            if (Directory.Exists(path))
            {
                // Directories are checked first, so a folder whose name ends in an image extension
                // counts as a directory.
                return SourceTypeEnum.Directory;
            }
            //Is it a file that matches our filter?
            else if (File.Exists(path) && re.IsMatch(path))
            {
                return SourceTypeEnum.File;
            }
            //It's not a file we can handle.
            else
            {
                return SourceTypeEnum.BADTYPE;
            }
        }
    }

    /// <summary>
    /// Slideshow holds Source and other data for a Slideshow.
    /// </summary>
    [Serializable]
    public class Slideshow : IDeserializationCallback
    {
        private string _Name;
        private Wallpaper.Style _DisplayStyle;
        private TimeSpan _Interval;
        private DisplayOrderEnum _DisplayOrder;
        private bool _LabelImages;
        private ArrayList _Sources;
        /// <summary>
        /// _Images is rebuilt by Reset, so a freshly loaded slideshow needs Reset before
        /// GetNextPicture.
        /// </summary>
        [NonSerialized]
        private ArrayList _Images;
        /// <summary>
        /// _CurrentIndex is saved, but GetNextPicture still rejects any value once _Images is empty
        /// after loading.
        /// </summary>
        private int _CurrentIndex;
        [NonSerialized]
        private Random R;

        /// <summary>
        /// A new slideshow has the placeholder name, no sources and its own random generator.
        /// </summary>
        public Slideshow()
        {
            _Name = "<empty slideshow>";
            _Sources = new ArrayList();
            R = new Random();
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public Wallpaper.Style DisplayStyle
        {
            get { return _DisplayStyle; }
            set { _DisplayStyle = value; }
        }

        public TimeSpan Interval
        {
            get { return _Interval; }
            set { _Interval = value; }
        }

        public DisplayOrderEnum DisplayOrder
        {
            get { return _DisplayOrder; }
            set { _DisplayOrder = value; }
        }

        public bool LabelImages
        {
            get { return _LabelImages; }
            set { _LabelImages = value; }
        }

        /// <summary>
        /// Remove all sources from slideshow.
        /// </summary>
        public void Clear()
        {
            _Sources.Clear();
        }

        public void AddSource(Source S)
        {
            _Sources.Add(S);
        }

        public int NumSources
        {
            get
            {
                return _Sources.Count;
            }
        }

        public Source GetSource(int i)
        {
            return (Source)_Sources[i];
        }

        /// <summary>
        /// Cause Slideshow to start over (re-populate member variables).
        /// </summary>
        public void Reset()
        {
            // Images are rescanned from disk on each reset, so files added to a folder since the
            // last reset are picked up.
            PopulateImages();
            // Resetting the index after repopulating keeps it within the new list even if the list
            // shrank.
            _CurrentIndex = 0;
        }

        /// <summary>
        /// Returns a path to the next picture to be dislapyed.
        /// </summary>
        /// <returns>Path to picture.</returns>
        public string GetNextPicture()
        {
            //Make sure that the user has called reset on the slideshow.
            if(_CurrentIndex < 0 || _CurrentIndex >= _Images.Count)
            {
                // An empty image list always lands here, since index 0 is not below Count 0;
                // sources with no matching images make the slideshow unusable.
                throw new SlideshowException("Error: slideshow has not been initialized; call Reset() first.");
            }

            if(DisplayOrder == DisplayOrderEnum.Ordered)
            {
                //Select the next image in the list, unless we're at the end of file.
                int retIndex = _CurrentIndex;

                // On the last image the index wraps to 0, so sequential order loops forever.
                if(_CurrentIndex == _Images.Count - 1)
                {
                    //Start over at the beginning.
                    _CurrentIndex = 0;
                }
                else
                {
                    //Increment the counter.
                    _CurrentIndex++;
                }
                // The index was captured before advancing, so the picture returned is the current
                // one and the following call gets the next.
                return (string)_Images[retIndex];
            }
            else
            {
                //Random display; let fate decide the next picture.
                return (string)_Images[R.Next(_Images.Count)];
            }
        }

        /// <summary>
        /// Returns the name of the slideshow.
        /// </summary>
        /// <returns>Slideshow name.</returns>
        public override string ToString()
        {
            return _Name;
        }
        
        /// <summary>
        /// Returns a safe filename for slideshow from Name property.
        /// </summary>
        /// <returns></returns>
        public string GetFilename()
        {
            StringBuilder tmp = new StringBuilder(_Name);
            ArrayList toReplace = new ArrayList();
            toReplace.AddRange(Path.InvalidPathChars);
            // ':', '\', '/', '*' and '?' are added on top of the invalid path chars so a name cannot
            // become a drive, a subfolder or a wildcard.
            toReplace.AddRange(new char[] {':', '\\', '/', '*', '?'});
            
            //Replace all invalid path chars with a legal string.
            foreach (char s in toReplace)
            {
                // Each bad character becomes "_" plus its code as four digits, so ':' (58) turns
                // into "_0058" and different names stay distinct.
                string rep = "_" + ((int)s).ToString("D04");
                tmp.Replace(s.ToString(), rep);
            }

            // A name of only bad characters still yields a non-empty base such as
            // "_0058.slideshow".
            return tmp.ToString() + ".slideshow";
        }
        
        /// <summary>
        /// Called when object is deserialized.
        /// </summary>
        /// <param name="sender"></param>
        public void OnDeserialization(object sender) 
        {
            // R is not serialized, so it must be rebuilt here or random order would fail with a
            // null reference after loading.
            R = new Random();
        }

        /// <summary>
        /// Fills _Images with paths to images based on our _Sources.
        /// </summary>
        private void PopulateImages()
        {
            //Our regex is current case-insentitive, so no need to match upper/lower case.
            Regex re = new Regex("(gif|jpg|jpeg|png|bmp)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            _Images = new ArrayList();

            foreach (Source src in _Sources)
            {
                // BADTYPE sources fall through both checks and add nothing.
                if(src.type == SourceTypeEnum.File)
                {
                    //Add the file directly.
                    _Images.Add(src.location);           
                }

                if (src.type == SourceTypeEnum.Directory)
                {
                    // Only the top level of the folder is scanned; subfolders are not entered.
                    string[] files = Directory.GetFiles(src.location);
                    foreach (string f in files)
                    {
                        // The extension test has no leading dot, so a name like "xjpg" also
                        // matches.
                        if (re.IsMatch(f))
                        {
                            _Images.Add(f);
                        }
                    }
                }
            }
        }
    }
}
