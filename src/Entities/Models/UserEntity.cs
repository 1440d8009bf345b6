using System;

namespace GALREVAN.SProduction.Entities.Models
{
    /// <summary>
    /// The user a workflow link is made for.
    /// </summary>
    public class UserEntity
    {
        public Guid? UserId { get; set; }
        public string? UserEmail { get; set; }
    }
}
