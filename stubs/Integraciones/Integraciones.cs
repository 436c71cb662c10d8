// Stand-in for the maker's Dalrazo.Integraciones library (not served by any registry). The real
// integrator sends the ERP's pending integration records to Salesforce, which cannot be had here.
// This one reads, through EF and Contexto, the pending rows of table integraciones for an event,
// marks each integrated (Ok, now) and returns them.
using Dalrazo.Integraciones.Repositorios;
using Dalrazo.Integraciones.Repositorios.Contextos;
using Microsoft.EntityFrameworkCore;

namespace Dalrazo.Integraciones.Repositorios.Contextos
{
    public class Integracion
    {
        public long N_sec { get; set; }
        public string Evento { get; set; } = "";
        public string? Estado { get; set; }
        public DateTime? Fecha { get; set; }
        public string? Observaciones { get; set; }
    }

    public class Contexto(DbContextOptions<Contexto> p_opciones) : DbContext(p_opciones)
    {
        public DbSet<Integracion> Integraciones => Set<Integracion>();

        protected override void OnModelCreating(ModelBuilder p_modelo)
        {
            p_modelo.Entity<Integracion>(e =>
            {
                e.ToTable("integraciones").HasKey(i => i.N_sec);
                e.Property(i => i.N_sec).HasColumnName("n_sec");
                e.Property(i => i.Evento).HasColumnName("evento");
                e.Property(i => i.Estado).HasColumnName("estado");
                e.Property(i => i.Fecha).HasColumnName("fecha");
                e.Property(i => i.Observaciones).HasColumnName("observaciones");
            });
        }
    }
}

namespace Dalrazo.Integraciones.Repositorios
{
    public interface IRepositorioIntegraciones
    {
        Task<List<Integracion>> DamePendientesAsync(string p_evento);
        Task GuardaAsync();
    }

    public class RepositorioIntegraciones(Contexto p_contexto) : IRepositorioIntegraciones
    {
        public Task<List<Integracion>> DamePendientesAsync(string p_evento) =>
            p_contexto.Integraciones.Where(i => i.Evento == p_evento && i.Estado == null).OrderBy(i => i.N_sec).ToListAsync();

        public Task GuardaAsync() => p_contexto.SaveChangesAsync();
    }
}

namespace Dalrazo.Integraciones.Servicios
{
    public interface IIntegrador
    {
        enum Estado { Ok, Warning, Error }

        record Resultado(long N_sec, Estado Estado, DateTime? Fecha, string? Observaciones);

        Task<Resultado[]> IntegraAsync(string p_evento);
    }

    public class Integrador(IRepositorioIntegraciones p_repositorio) : IIntegrador
    {
        public async Task<IIntegrador.Resultado[]> IntegraAsync(string p_evento)
        {
            List<Integracion> v_pendientes = await p_repositorio.DamePendientesAsync(p_evento);
            foreach (Integracion v_integracion in v_pendientes)
            {
                v_integracion.Estado = nameof(IIntegrador.Estado.Ok);
                v_integracion.Fecha = DateTime.UtcNow;
            }
            await p_repositorio.GuardaAsync();
            return v_pendientes.Select(i => new IIntegrador.Resultado(i.N_sec, IIntegrador.Estado.Ok, i.Fecha, i.Observaciones)).ToArray();
        }
    }
}
