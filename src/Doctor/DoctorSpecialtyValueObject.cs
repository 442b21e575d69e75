/*
 * Holds one doctor-to-specialty link as an ABP value object that is built through Create and
 * compared by its values, not by reference.
 */
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Doctor
{
    public sealed class DoctorSpecialtyValueObject : ValueObject
    {
        /// <summary>
        ///   Id of doctor.
        /// </summary>
        public Guid DoctorId { get; internal set; } = Guid.Empty;

        /// <summary>
        ///   Id of specialty.
        /// </summary>
        public Guid SpecialtyId { get; internal set; } = Guid.Empty;

        /// <summary>
        ///   Specialty.
        /// </summary>
        public string Specialty { get; internal set; } = string.Empty;

        /// <summary>
        /// Being private, this constructor leaves Create as the way to build an instance from
        /// outside the class.
        /// </summary>
        private DoctorSpecialtyValueObject() { }

        public static DoctorSpecialtyValueObject Create(Guid doctorId, Guid specialtyId, string specialty)
        {
            return new DoctorSpecialtyValueObject()
            {
                DoctorId = doctorId,
                SpecialtyId = specialtyId,
                Specialty = specialty
            };
        }

        /// <summary>
        /// Equality compares these three values. Two instances with the same ids and the same
        /// specialty text are equal, even if they are separate objects.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return this.DoctorId;
            yield return this.SpecialtyId;
            yield return this.Specialty;
        }
    }
}
