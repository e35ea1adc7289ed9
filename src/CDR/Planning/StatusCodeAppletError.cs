namespace Welririx.CDR.Planning
{
    ///<summary>
    /// This is a struct for defining all the possible Errors this class can
    /// have.  It is best to define each such error here with a unique number
    /// for a given applet.  Some applets have multiple classes implementing
    /// the logic, so the error ID must be unique over all the classes.
    /// </summary>    
    public struct StatusCodeAppletError      
    {

        /// <summary>
        /// Ids must stay unique across every class of the applet, so give new errors the next
        /// unused number.
        /// </summary>
        public const int NOGROUPKEY = 1;
        public const int CANNOTDELETE = 2;

    }
    public struct StatusCodeAppletErrorMsg
    {
        public const string NOGROUPKEY = "No group key was found for the Duplicate Per Status Code node.";

        /// <summary>
        /// The limit of 10 matches the length the Code property of StatusCode allows.
        /// </summary>
        public const string STATUSCODELEN = "Status code length exceeds maximum length of 10.";

        public const string STATUSCODEDUP = "Status Code already exists";        
    }
}
