/*
 * User profile enums whose member names are lower case with underscores, such as three_g and
 * high_school, unlike the project's other PascalCase enums.
 */
namespace FyberPlugin
{
    public enum UserConnection
    {
        wifi,
        three_g
    }

    public enum UserEducation
    {
        /// <summary>
        /// other is 0 here, ahead of none, so a default UserEducation reads as other.
        /// </summary>
        other,
        none,
        high_school,
        in_college,
        some_college,
        associates,
        bachelors,
        masters,
        doctorate
    }

    public enum UserEthnicity
    {
        asian,
        black,
        hispanic,
        indian,
        middle_eastern,
        native_american,
        pacific_islander,
        white,
        /// <summary>
        /// other is last here, with value 8, unlike UserEducation, where it is 0.
        /// </summary>
        other
    }

    public enum UserGender
    {
        male,
        female,
        other
    }

    public enum UserMaritalStatus
    {
        single,
        relationship,
        married,
        divorced,
        engaged
    }

    public enum UserSexualOrientation
    {
        straight,
        bisexual,
        gay,
        /// <summary>
        /// unknown is last, with value 3, so a default orientation reads as straight.
        /// </summary>
        unknown
    }
}
