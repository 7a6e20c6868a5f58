/*
 * Entity Framework context that exposes twenty DbSets, one for each table or view class in this
 * namespace. The model is database-first, so the mapping comes from the model metadata named in
 * the connection string and not from conventions applied to these classes.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace NorthStar_DoMain.Data
{
    public partial class OBTARA_NorthStarEntities : DbContext
    {
        /// <summary>
        /// Because the argument starts with "name=", Entity Framework looks for this connection
        /// string only in the application config and throws if it is missing; it does not fall back
        /// to creating a database by convention.
        /// </summary>
        public OBTARA_NorthStarEntities()
            : base("name=OBTARA_NorthStarEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Runs when the context is built from a plain connection string and not from model
            // metadata; throwing here stops Code First from inferring a model out of these
            // classes.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Entity Framework assigns each of these sets when the context is constructed, because
        /// every one has a public setter.
        /// </summary>
        public virtual DbSet<NS_Account> NS_Account { get; set; }
        public virtual DbSet<NS_AccountParent> NS_AccountParent { get; set; }
        public virtual DbSet<NS_Barcode> NS_Barcode { get; set; }
        public virtual DbSet<NS_Device> NS_Device { get; set; }
        public virtual DbSet<NS_Error> NS_Error { get; set; }
        public virtual DbSet<NS_Info> NS_Info { get; set; }
        public virtual DbSet<NS_Operate> NS_Operate { get; set; }
        public virtual DbSet<NS_Patrol> NS_Patrol { get; set; }
        public virtual DbSet<NS_Photo> NS_Photo { get; set; }
        public virtual DbSet<NS_StepType> NS_StepType { get; set; }
        public virtual DbSet<View_AccountParent> View_AccountParent { get; set; }
        public virtual DbSet<View_Barcode> View_Barcode { get; set; }
        public virtual DbSet<View_Operate> View_Operate { get; set; }
        public virtual DbSet<View_Remaining> View_Remaining { get; set; }
        public virtual DbSet<NS_DevicePermission> NS_DevicePermission { get; set; }
        public virtual DbSet<View_OrderBarcode> View_OrderBarcode { get; set; }
        public virtual DbSet<NS_Orders> NS_Orders { get; set; }
        public virtual DbSet<NS_Step> NS_Step { get; set; }
        public virtual DbSet<NS_Version> NS_Version { get; set; }
        public virtual DbSet<NS_VersionDetails> NS_VersionDetails { get; set; }
    }
}
