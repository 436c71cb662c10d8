-- Datos maestros que tendría el ERP: un grupo de empresas, una empresa y dos tipos de contacto.
insert into empgrupo values ('G1', 'Grupo uno') on conflict do nothing;
insert into emp values ('G1', 'E1', 'Empresa uno') on conflict do nothing;
insert into contactip values ('COM', 'Comercial'), ('ADM', 'Administración') on conflict do nothing;
