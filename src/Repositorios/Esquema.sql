-- Esquema de la base de datos (PostgreSQL). Se puede cargar de nuevo sin daño.

create table if not exists integraciones (
  n_sec bigserial primary key,
  evento text not null,
  estado text,
  fecha timestamptz,
  observaciones text
);

create table if not exists empgrupo (
  empgrupo_cod text primary key,
  empgrupo_nom text
);

create table if not exists emp (
  empgrupo_cod text references empgrupo,
  emp_cod text,
  emp_nom text,
  primary key (empgrupo_cod, emp_cod)
);

create table if not exists contactip (
  contactip_cod text primary key,
  descrip text
);
