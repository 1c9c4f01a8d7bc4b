/*
 * Looks up the display message for an error code, given either as the enum or as a raw int.
 */
namespace Error {
	public static class StdError {

		public static string GetErrorMessage( int a_error_code ) {
			return GetErrorMessage((DefineError.ERROR_CODE)a_error_code) ;
		}
		
		public static string GetErrorMessage( DefineError.ERROR_CODE a_error_code ) {
			return DefineError.ERROR_MESSAGE[a_error_code] ;
		}
		
	} ;
}
